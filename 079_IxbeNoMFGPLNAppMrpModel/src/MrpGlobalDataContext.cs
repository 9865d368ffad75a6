/*
 * Holds the shared state for one MRP computation run, built from the compute bill, the context and
 * the operate option. The constructor sets every collection to empty, copies the bill's identity,
 * dates and plan flags, and fills the default demand sort rules. SetSchemeData must run next. It
 * derives the organisations in scope, the supply priorities, the write-off and precise-selection
 * flags and the SQL variables, in that order, because the SQL variables read IsWriteOff. Later
 * steps read and fill the caches and queues here: material rows, BOMs, exceptions, bill numbers
 * and result rows. Dispose drops the references at the end of the run.
 */
using IxbeNo.Core.MFG.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Threading;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.MFG.Common.BusinessEntity;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Util;
using IxbeNo.MFG.PLN.App.MrpModel.MrpDynamicPolicy;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.PLN.ParamOption;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpException;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.ENG.Calendar;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using IxbeNo.MFG.PLN.App.MrpModel;
using IxbeNo.MFG.Common;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.MergePolicy;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using System.Collections.Concurrent;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PLN;

namespace IxbeNo.MFG.PLN.App.MrpModel
{
    /// <summary>
    /// One instance is shared by the steps of a computation. Several members use
    /// ConcurrentDictionary so parallel steps can add to them. _computeDataObjects is not
    /// serialized, and its getter rebuilds it from the bill when it is empty.
    /// </summary>
    [Serializable]
    public class MrpGlobalDataContext : IDisposable
    {
        /// <summary>
        /// Every service, profile and metadata call made by this class passes this context.
        /// </summary>
        private Context Context { get; set; }

        #region 初始化
        /// <summary>
        /// 生成计划订单的数量
        /// </summary>
        public int iGeneratePLCount;

        /// <summary>
        /// Counter set to zero in the constructor next to iGeneratePLCount. It is a public field,
        /// so callers increment it directly.
        /// </summary>
        public int iGenerateROCount;

        /// <summary>
        /// These three hold boxed profile values for the lazy flag properties below. Null means not
        /// read yet. Once a value is read, even a stored 0, it is never fetched again during the
        /// run.
        /// </summary>
        private object objParm;
        private object objVMNoDemand;
        private object objMpsIncludeMrp;

        /// <summary>
        /// Outer key is a demand FormId. The inner dictionary maps a log detail class to a log key
        /// string. The property below exposes only this field's reference, so it cannot be
        /// replaced, though callers may still add entries.
        /// </summary>
        private ConcurrentDictionary<string, Dictionary<Enu_MrpLogDetailClass, string>> demandFormIdDetailClassLogKeys;

        /// <summary>
        /// Order matters: Option must be set before its variables are read, and FormIdIndex and
        /// SortPropertys must exist before InitDemandQueueContext fills them. SchemaData is loaded
        /// only when the bill names a plan schema.
        /// </summary>
        public MrpGlobalDataContext(Context ctx, DynamicObject mrpDataObject, DateTime sysDatetime, OperateOption option)
        {
            this.Context = ctx;

            //初始化生成数量
            this.iGeneratePLCount = 0;
            // Both generation counters start at zero for each new run.
            this.iGenerateROCount = 0;

            this.MrpDataObject = mrpDataObject;
            this.SysDateTime = sysDatetime;
            // The bill is viewed through MrpCalcBillView to read typed fields. The run's system
            // time is written into ComputeDate.
            MrpCalcBillView item = mrpDataObject;
            item.ComputeDate = SysDateTime;
            // The dynamic metadata container supplies the temporary table names and the exception
            // row type used later in this class.
            this.MrpDynamicMetaContainer = MrpDynamicPolicyFactory.GetMrpDynamicMeta(ctx, mrpDataObject);
            this.BomExpandOptionList = new Dictionary<string, MemBomExpandOption>();

            // 为NULL则强制实例化一个选项。
            this.Option = option == null ? OperateOption.Create() : option;
            //是否仅创建尚未计算过的需求单
            var isOnlyNoCalDemandBill = false;
            // Each option key is stored in the property with the same name. The local variable
            // names do not match their keys.
            this.Option.TryGetVariableValue("FIsOnlyShowUnCalcSO", out isOnlyNoCalDemandBill);
            this.IsOnlyShowUnCalcSO = isOnlyNoCalDemandBill;
            var isSOOnlyNoCal = false;
            this.Option.TryGetVariableValue("FIsOnlyNoCalDemandBill", out isSOOnlyNoCal);
            this.IsOnlyNoCalDemandBill = isSOOnlyNoCal;
            // The token is assigned only when the option carries it. Otherwise the property keeps
            // a default CancellationToken, so IsMrpCancel stays false for the whole run.
            var cancelMrp= CancellationToken.None; 
            if (this.Option.TryGetVariableValue<CancellationToken>("MRPCancellationToken", out cancelMrp))
            {
                MrpCancellationToken = cancelMrp;
            }
           
            // NetRequirement is the default mode. Callers may change RunMode before SetSchemeData,
            // because CreateMrpSchemaSqlVarDictionary embeds it and enables the View-only
            // write-off override.
            this.RunMode = Enu_ModelRunMode.NetRequirement;
            // With a zero schema id, SchemaData stays null until SetSchemeData supplies it.
            // InitalMRPFlag then leaves IsWriteOff false and does not read IsRopPlan.
            if (item.PlanSchemaId_Id != 0)
            {
                // The schema returned by the plan schema service goes through
                // ObjectUtils.CreateCopy before it is stored.
                this.SchemaData = ObjectUtils.CreateCopy(AppServiceContext.GetService<IPlanSchemaService>().LoadSchemaData(ctx, item.PlanSchemaId_Id)) as DynamicObject;
            }

            // All result queues and caches start empty, not null, so later steps can add to them
            // without checks. Dispose sets most of them back to null.
            this.ParentDelayDemandRows = new List<DynamicObject>();
            this.MrpPlanAreaDataView = item.PlanAreaDataList;
            this.ListPlanOrders = new List<DynamicObject>();
            this.ListSupplyDataItems = new List<DynamicObject>();
            this.ListRequirementOrders = new List<DynamicObject>();
            this.TransferDemandRows = new List<DynamicObject>();
            this.TransferSupplyZeroRows = new List<DynamicObject>();
            this.TransferSupplyZeroRowIds = new HashSet<string>();
            this.ListReserveLinkItems = new List<DynamicObject>();
            this.ListReserveLinkDeletedItems = new List<object>();
            this.ReplaceRelaReserveLinkItems = new List<DynamicObject>();
            this.materialDataObjecsCollection = new Dictionary<long, DynamicObject>();
            this.DSMaterialItems = new Dictionary<long, DynamicObject>();
            this.DSMaterialItemsForHierPlan = new Dictionary<long, DynamicObject>();
            this.MaterialDataPkIds = new List<long>();
            this.MaterialDataPkIdsEx = new Dictionary<string, long>();
            this.MaterialAllAuxIdCache = new Dictionary<long, IEnumerable<long>>();
            this.MaterialPlanAuxIdCache = new Dictionary<long, IEnumerable<long>>();
            this.IssueOrgMtrlStkInfoMaps = new Dictionary<string, Tuple<long, long>>();
            this.IssueOrgMtrlWorkShopMaps = new Dictionary<string, long>();
            this.SupplyManagerDic = new Dictionary<long, DynamicObject>();
            this.DemandSplitSetDic = new Dictionary<long, DynamicObject>();
            this.LstOrderSubDeamndId = new List<string>();
            this.LstPPBomSelMaterialId = new List<long>();

            // 取工作日历树结构数据
            WorkCalTreeData = AppServiceContext.ENGService.CalendarService.GetWorkCalendarSetupTreeData(ctx, false, false);
            // Material sharing starts off. Other code may switch it through the property.
            this.bMtrlShare = false;

            // Keyed by "FormId_BillTypeId". Each queue holds prefetched bill numbers handed out by
            // GetBillNo.
            this.BillNoPool = new Dictionary<string, Queue<string>>();

            // Holds ReleaseRowInfo entries gathered during the run. Nothing in this class reads
            // them.
            this.ReleaseRowInfos = new List<ReleaseRowInfo>();

            // Exceptions are keyed by their SingleKey. GetOrCreateExceptionRow and AddExceptionRow
            // fill this collection.
            this.MrpExceptionCollection = new ConcurrentDictionary<string, MrpExceptionContext>();
            // Maps a string key to an adjustment row. Nothing in this class fills or reads it.
            this.MrpAdjustRelation = new Dictionary<string, DynamicObject>();
            //初始化计算结果集
            this.MrpResultSupplyQty = new Dictionary<DynamicObject, decimal>();

            // Concurrent because demand FormIds can be registered from parallel work.
            this.demandFormIdDetailClassLogKeys = new ConcurrentDictionary<string, Dictionary<Enu_MrpLogDetailClass, string>>();
            // Maps a supply-info key to a workshop id. It is concurrent like the log keys above.
            this.SupplyInfoWorkshopIdMaps = new ConcurrentDictionary<string, long>();
            // The compute bill id doubles as ComputeId, which MaterialDataObject passes when
            // loading material rows.
            this.ComputeId = item.Id;
            this.BillNo = item.BillNo;
            this.Description = item.Description;
            // These two flags drive IsMpsPlanOnly and IsMrpPlanOnly. IsRopPlan is set later, by
            // InitalMRPFlag.
            this.IsMrpPlan = item.IsMrpPlan;             // 是否MRP计划
            this.IsMpsPlan = item.IsMpsPlan;             // 是否MPS计划
            // The bill must carry both plan dates, because both are read through .Value.
            this.StartDate = item.StartDate.Value;
            this.EndDate = item.EndDate.Value;
            // Both containers are created empty so InitDemandQueueContext fills them with the
            // default ranks and sort order.
            this.FormIdIndex = new Dictionary<string, string>();
            this.SortPropertys = new LinkedList<KeyValuePair<string, string>>();
            // Must run after the two containers above exist, because it only checks them for
            // emptiness.
            this.InitDemandQueueContext();

            // Demand type codes "1" to "4" map to the demand bill FormIds. Lookups with any other
            // code miss.
            this.DicDemandTypeMap = new Dictionary<string, string>();
            this.DicDemandTypeMap.Add("1", "SAL_SaleOrder");
            this.DicDemandTypeMap.Add("2", "PLN_FORECAST");
            this.DicDemandTypeMap.Add("3", "PLN_REQUIREMENTORDER");
            this.DicDemandTypeMap.Add("4", "BD_SAFESTOCKBILL");

            // Starts empty. Other steps collect the sales entry ids to unlock here.
            this.LstSalEntryIdForUnLock = new List<long>();


            // Both start false and are set by later steps.
            this.IsHasAtoMaterial = false;
            this.IsEnableMultiOrgWriteOff = false;

            // These id maps and BOM caches start empty for each run. Other steps fill them.
            this.ExpOldSimPLIds = new Dictionary<long, long>();
            this.ExpOldSimROIds = new Dictionary<long, long>();
            this.BomEntryIdBomIds = new Dictionary<long, long>();
            this.BomUseKeyIdMaps = new Dictionary<string, DynamicObject>();
            this.BomCacheByIdMaps = new Dictionary<long, DynamicObject>();
            this.BomBillDataViewCacheGroups = new Dictionary<long, DynamicObject>();
            this.MtrlPlannerIds = new Dictionary<long, long>();
            this.MtrlPurchaserIds = new Dictionary<long, long>();
            this.BusDelPlIds = new List<long>();
            this.BusDelRoIds = new List<long>();

            // The MTO/IHT material set is queried on the first .Value read.
            // LazyThreadSafetyMode.None gives no guarantee under concurrent first access, so that
            // first read must happen on one thread.
            this.MtoAndHITMtrs = new Lazy<HashSet<long>>(() => IxbeNo.MFG.PLN.App.MrpModel.Util.MrpDSDataUtil.GetMTOAndIHTMaterialId(this.Context), System.Threading.LazyThreadSafetyMode.None);
            // Keys map to lowest-level codes. The map starts empty.
            DicLowestBomcode = new Dictionary<string, long>();
        }

        #endregion
        #region 运行状态及参数

        /// <summary>
        /// 取消运算标记
        /// </summary>
        public CancellationToken MrpCancellationToken { get; private set; }

        /// <summary>
        /// 是否已取消运算
        /// </summary>
        public bool IsMrpCancel
        {
            // Callers poll this between steps. It reflects the token passed through the option
            // under "MRPCancellationToken".
            get
            {
                // With the default token this is always false.
                return MrpCancellationToken.IsCancellationRequested;
            }
        }

        /// <summary>
        /// 工作日历树结构数据
        /// </summary>
        public WorkCalTreeData WorkCalTreeData { get; set; }

        /// <summary>
        /// 计划范围内的全部组织
        /// </summary>
        public List<long> AllOrgInfo { get; set; }

        /// <summary>
        /// Parent demand rows collected for delayed handling. The list starts empty and Dispose
        /// sets it to null.
        /// </summary>
        public List<DynamicObject> ParentDelayDemandRows { get; set; }

        /// <summary>
        /// 是否写回
        /// </summary>
        public bool IsWriteOff { get; set; }

        /// <summary>
        /// Settable, so a caller may swap in a preloaded set. Dispose sets it to null.
        /// </summary>
        public Lazy<HashSet<long>> MtoAndHITMtrs { get; set; }

        /// <summary>
        /// Taken from the "FIsOnlyShowUnCalcSO" option variable in the constructor.
        /// </summary>
        public bool IsOnlyShowUnCalcSO { get; set; }

        /// <summary>
        /// Taken from the "FIsOnlyNoCalDemandBill" option variable in the constructor.
        /// </summary>
        public bool IsOnlyNoCalDemandBill { get; set; }

        /// <summary>
        /// 需求类型与单据FormId对应关系
        /// </summary>
        public Dictionary<string, string> DicDemandTypeMap { get; private set; }

        /// <summary>
        /// InitalMRPFlag sets this from "FIsPreciseSelBill". Without write-off, it also requires at
        /// least one compute data row.
        /// </summary>
        public bool IsPreciseSelBill { get; set; }

        /// <summary>
        /// Starts empty. Other steps fill and read it.
        /// </summary>
        public List<long> LstSalEntryIdForUnLock { get; set; }

        /// <summary>
        /// Starts false in the constructor.
        /// </summary>
        public bool IsHasAtoMaterial { get; set; }

        /// <summary>
        /// Starts false in the constructor.
        /// </summary>
        public bool IsEnableMultiOrgWriteOff { get; set; }

        /// <summary>
        /// Not created in the constructor, so it stays null until a caller assigns it.
        /// </summary>
        public Dictionary<long, List<DynamicObject>> DicOrderSustitueData { get; set; }

        /// <summary>
        /// Not set in this class. It keeps the bool default until a caller assigns it.
        /// </summary>
        public bool IsNeedCsdOrderSub { get; set; }

        public ConcurrentDictionary<string, Dictionary<Enu_MrpLogDetailClass, string>> DemandFormIdDetailClassLogKeys
        {
            get
            {
                // Returns the shared instance created in the constructor, never a copy.
                return demandFormIdDetailClassLogKeys;
            }
        }

        /// <summary>
        /// Created in the constructor. The setter lets a caller replace the whole map.
        /// </summary>
        public ConcurrentDictionary<string, long> SupplyInfoWorkshopIdMaps { get; set; }

        /// <summary>
        /// 是否启用预留
        /// </summary>
        public bool EnabledReserve
        {
            // Reads "IsEnableReserve" from "MFG_PLNParam" at org 0 with default 0. For example, a
            // stored 1 gives true, and a stored 0 gives false without another fetch.
            get
            {
                if (objParm == null)
                {
                    // The result is boxed into objParm, so the profile service is called at most
                    // once per instance.
                    objParm = AppServiceContext.GetService<ICommonService>().GetSystemProfile<int>(this.Context, 0, "MFG_PLNParam", "IsEnableReserve", 0);
                }
                return Convert.ToInt32(objParm) > 0;
            }
        }

        /// <summary>
        /// 虚拟件不产生需求
        /// </summary>
        public bool VirtualMtrlNoDemand
        {
            // Same lazy pattern for "VirtualMtrlNoDemand". Any value above 0 means virtual
            // materials produce no demand.
            get
            {
                if (objVMNoDemand == null)
                {
                    // Cached in objVMNoDemand after the first read.
                    objVMNoDemand = AppServiceContext.GetService<ICommonService>().GetSystemProfile<int>(this.Context, 0, "MFG_PLNParam", "VirtualMtrlNoDemand", 0);
                }
                return Convert.ToInt32(objVMNoDemand) > 0;
            }
        }

        /// <summary>
        /// MPS计划是否包含MRP计划
        /// </summary>
        public bool IsMpsIncludeMrp
        {
            // Unlike the two flags above, this reads the common MFG parameter set with default 1.
            // An unset parameter therefore yields true.
            get
            {
                if (objMpsIncludeMrp == null)
                {
                    // Cached in objMpsIncludeMrp after the first read.
                    objMpsIncludeMrp = AppServiceContext.Utils.GetMfgCommonParamByMeta<int>(this.Context, "MFG_COMMONPARAMSET", "PLNPARAMSET", "IsMpsIncludeMrp", 1);
                }
                return Convert.ToInt32(objMpsIncludeMrp) > 0;
            }
        }
        #endregion
        #region 相关属性
        /// <summary>
        /// 运行模式
        /// </summary>
        public Enu_ModelRunMode RunMode { get; set; }

        /// <summary>
        /// 是否运行计算全部的计划对象，而不是仅计算部分需求单
        /// </summary>
        public bool IsAllPlanObjects { get; private set; }

        /// <summary>
        /// 用于标识编码存在问题的物料
        /// </summary>
        public bool ExistsDSBomInvalid { get; set; }

        /// <summary>
        /// 计算单据，包含计划方案设置相关选项信息
        /// </summary>
        protected DynamicObject MrpDataObject { get; private set; }

        /// <summary>
        /// 计划范围
        /// </summary>
        public IEnumerable<MrpCalcBillView.PlanAreaData> MrpPlanAreaDataView { get; private set; }

        /// <summary>
        /// 系统时间;重置计划结果、运算完成属性值
        /// </summary>
        public DateTime SysDateTime { get; private set; }

        /// <summary>
        /// 计算ID
        /// </summary>
        public string ComputeId { get; private set; }

        /// <summary>
        /// 计算单据单号
        /// </summary>
        public string BillNo { get; private set; }

        /// <summary>
        /// 单据备注
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// 计划方案ID
        /// </summary>
        public long MrpModelId
        {
            // Read from the bill each time, not cached.
            get
            {
                // A bill without a model reference yields the value GetDynamicValue returns for a
                // missing long.
                return this.MrpDataObject.GetDynamicValue<long>("MrpModelId_Id");
            }
        }

        /// <summary>
        /// 是否模拟计算
        /// </summary>
        public bool IsSimMrp
        {
            // Read from the bill's "FIsSimCal" field each time. IsPPBomSubReCal checks it first.
            get { return this.MrpDataObject.GetDynamicValue<bool>("FIsSimCal"); }
        }

        /// <summary>
        /// Old simulated plan order ids keyed by new ids, or the reverse. The code here only
        /// creates and disposes the map.
        /// </summary>
        public Dictionary<long, long> ExpOldSimPLIds { get; set; }

        public Dictionary<long, long> ExpOldSimROIds { get; set; }

        /// <summary>
        /// Maps BOM entry ids to BOM ids. Filled elsewhere.
        /// </summary>
        public Dictionary<long, long> BomEntryIdBomIds { get; set; }
        /// <summary>
        /// Caches BOM rows by a string use key. Filled elsewhere.
        /// </summary>
        public Dictionary<string, DynamicObject> BomUseKeyIdMaps { get; set; }

        /// <summary>
        /// Caches BOM rows by id. Dispose does not set it to null.
        /// </summary>
        public Dictionary<long, DynamicObject> BomCacheByIdMaps { get; set; }

        /// <summary>
        /// Maps material ids to planner ids. Filled elsewhere.
        /// </summary>
        public Dictionary<long, long> MtrlPlannerIds { get; set; }

        /// <summary>
        /// Maps material ids to purchaser ids. Filled elsewhere.
        /// </summary>
        public Dictionary<long, long> MtrlPurchaserIds { get; set; }

        //设置关闭已关闭的建议订工单/采购申请单/虚拟细料表 数据存放位置
        public List<long> BusDelPlIds { get; set; }

        //设置关闭已关闭的建议订工单/采购申请单/虚拟细料表 数据存放位置
        public List<long> BusDelRoIds { get; set; }

        /// <summary>
        /// 计划方案数据
        /// </summary>
        public DynamicObject SchemaData { get; private set; }

        /// <summary>
        /// Backing field for SchemaDataView. It is rebuilt whenever it is null or has Id 0.
        /// </summary>
        private PlanSchemaDataView _schemaDataView;
        /// <summary>
        /// 计划方案视图数据
        /// </summary>
        public PlanSchemaDataView SchemaDataView
        {
            // A view whose Id is 0 is rebuilt on every access, so each read then calls
            // MrpServiceContainerUtil again.
            get
            {
                if (_schemaDataView == null || _schemaDataView.Id == 0)
                {
                    // The view is derived from this context as a whole, so SchemaData should be
                    // set before the first read.
                    _schemaDataView = MrpServiceContainerUtil.GetSchemaDataView(this);
                }

                return _schemaDataView;
            }
        }

        /// <summary>
        /// MRP计划
        /// </summary>
        public bool IsMrpPlan { get; private set; }

        /// <summary>
        /// MPS计划
        /// </summary>
        public bool IsMpsPlan { get; private set; }

        /// <summary>
        /// ROP计划
        /// </summary>
        public bool IsRopPlan { get; private set; }

        /// <summary>
        /// 是否仅MPS计划
        /// </summary>
        public bool IsMpsPlanOnly
        {
            get
            {
                // True only when the bill is MPS and not MRP. Both set gives false here and in
                // IsMrpPlanOnly.
                return IsMpsPlan && !IsMrpPlan;
            }
        }

        /// <summary>
        /// 是否仅MRP计划
        /// </summary>
        public bool IsMrpPlanOnly
        {
            get
            {
                // True only for MRP without MPS. Both flags false makes both "only" properties
                // false.
                return !IsMpsPlan && IsMrpPlan;
            }
        }


        /// <summary>
        /// 是否存在按计划属性反馈
        /// </summary>
        public bool IsPlanIdent
        {
            // Returns true only when the first other-option row is not purchase-plan-only and has
            // at least one PlanIdent entry. First() throws InvalidOperationException if
            // OtherOptionList is empty.
            get
            {
                var isOpen = false;
                // 品类规划是否开启
                var otherOption = this.SchemaDataView.OtherOptionList.First();
                // A purchase-plan-only schema ignores plan idents, so it returns false even when
                // idents exist.
                if (!otherOption.PurchasePlanOnly)
                {
                    var planIdents = otherOption.DataEntity.GetDynamicValue<DynamicObjectCollection>("PlanIdent");
                    if (!planIdents.IsEmpty())
                    {
                        isOpen = true;
                    }
                }
                return isOpen;
            }
        }

        /// <summary>
        /// 设置运行方式
        /// </summary>
        public bool IsPPBomSubReCal
        {
            // Requires a non-simulated run, a schema view, substitute-material consideration in
            // the first calc option, and the "IsPPBomSubReCal" flag in the first other option.
            get
            {
                var isOpen = false;
                // Simulation always disables recalculation, before the schema is touched.
                if (this.IsSimMrp)
                {
                    return isOpen;
                }

                // Guards against a missing view. An empty CalcOptionList or OtherOptionList still
                // throws in First() below.
                if (this.SchemaDataView == null)
                {
                    return isOpen;
                }

                var calcOption = this.SchemaDataView.CalcOptionList.First();
                var otherOption = this.SchemaDataView.OtherOptionList.First();
                // Both conditions must hold. For example, CsdSubsMtrl true with IsPPBomSubReCal
                // false gives false.
                if (calcOption.CsdSubsMtrl && otherOption.DataEntity.GetDynamicValue<bool>("IsPPBomSubReCal"))
                {
                    isOpen = true;
                }
                return isOpen;
            }
        }

        /// <summary>
        /// 设置计算期间
        /// </summary>
        public bool IsKFPeriod
        {
            // Reads "IsKFPeriod" from the first other-option row on each access. An empty list
            // throws in First().
            get
            {
                var isOpen = false;
                var otherOption = this.SchemaDataView.OtherOptionList.First();
                isOpen = otherOption.DataEntity.GetDynamicValue<bool>("IsKFPeriod");
                return isOpen;
            }
        }

        /// <summary>
        /// 是否模拟/调整将来维护异常情况
        /// </summary>
        public bool IsSimulateAdjustWillInDate
        {
            // True when the first calc option allows simulate-adjust and the first other option
            // does not set NoDealException. AddMoBillInfoInException records MO keys only when
            // this holds.
            get
            {
                var otherOption = this.SchemaDataView.OtherOptionList.First();
                // FirstOrDefault returns null on an empty list, so CalcOptionList must hold a row
                // before SimulateAdjust is read.
                var isSimulateAdjust = this.SchemaDataView.CalcOptionList.FirstOrDefault().SimulateAdjust;
                return isSimulateAdjust && !otherOption.NoDealException;
            }
        }
        /// <summary>
        /// 计划开始日期
        /// </summary>
        public DateTime StartDate { get; private set; }

        /// <summary>
        /// 计划截止日期
        /// </summary>
        public DateTime EndDate { get; private set; }

        /// <summary>
        /// 服务插件
        /// </summary>
        public IEnumerable<IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.AbstractMrpComputeServicePlugIn> MrpCalcServicePlugIns { get; private set; }

        #endregion

        /// <summary>
        /// 设置服务插件
        /// </summary>
        /// <param name="plugIns"></param>
        public void SetMrpCalcPlugIn(IEnumerable<IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.AbstractMrpComputeServicePlugIn> plugIns)
        {
            // Replaces any earlier plug-in set. Nothing in this class calls the plug-ins.
            this.MrpCalcServicePlugIns = plugIns;
        }

        /// <summary>
        /// 设置计划方案
        /// </summary>
        /// <foreignFields></foreignFields>
        public void SetSchemeData(DynamicObject schemeData)
        {
            // The steps read SchemaDataView in turn. The last step embeds IsWriteOff, which
            // InitalMRPFlag computes, so this order must be kept.
            this.SchemaData = schemeData;
            this.InitalSchemeDataOrgInfo();
            this.CacheSupplyBillPriority();
            // Also sets IsPreciseSelBill and IsAllPlanObjects, which read ComputeDataObjects.
            this.InitalMRPFlag();
            //批量生成sql参数
            this.MrpSchemeSqlVarItems = this.CreateMrpSchemaSqlVarDictionary(this.Context);

        }

        /// <summary>
        /// Builds AllOrgInfo and the demand and supply org lookups used by IsDemandOrg and
        /// IsSupplyOrg. For example, plan areas (A→B) and (A→C) give AllOrgInfo [A, B, C], demand
        /// {A} and supply {B, C}.
        /// </summary>
        public void InitalSchemeDataOrgInfo()
        {
            // Rebuilt from scratch on each call, so a new schema replaces the old org list.
            this.AllOrgInfo = new List<long>();
            foreach (var item in SchemaDataView.PlanAreaOptionList)
            {
                // Fills a missing id from the referenced org object. If both the id and the
                // reference are absent, the id stays 0 and 0 is added to the sets.
                if (item.DemandOrgId_Id == 0 && item.DemandOrgId != null)
                {
                    item.DemandOrgId_Id = item.DemandOrgId.Id;
                }
                if (item.SupplyOrgId_Id == 0 && item.SupplyOrgId != null)
                {
                    item.SupplyOrgId_Id = item.SupplyOrgId.Id;
                }
                // List.Contains keeps AllOrgInfo free of duplicates in first-seen order.
                if (!this.AllOrgInfo.Contains(item.DemandOrgId_Id))
                {
                    this.AllOrgInfo.Add(item.DemandOrgId_Id);
                }
                if (!this.AllOrgInfo.Contains(item.SupplyOrgId_Id))
                {
                    this.AllOrgInfo.Add(item.SupplyOrgId_Id);
                }
            }
            // Distinct() is required because ToDictionary throws on a duplicate key. Keys map to
            // themselves, since only membership is used.
            dctDemandOrgInfo = this.SchemaDataView.PlanAreaOptionList.Select(o => o.DemandOrgId_Id).Distinct().ToDictionary(k => k, k => k);
            dctSupplyOrgInfo = this.SchemaDataView.PlanAreaOptionList.Select(o => o.SupplyOrgId_Id).Distinct().ToDictionary(k => k, k => k);
        }

        /// <summary>
        /// 构建是否写回相关标识
        /// </summary>
        public void InitalMRPFlag()
        {
            // Reset first so a schema without a selected FormType "3" demand option ends with
            // write-off off.
            this.IsWriteOff = false;
            if (this.SchemaData != null)
            {
                //取需求单写回标识
                IEnumerable<PlanSchemaDataView.DSOption> dsOptions = this.SchemaDataView.DSOptionList.Where(c => c.IsSelect && c.FormType == "3");
                // Any selected demand option of FormType "3" turns write-off on.
                this.IsWriteOff = dsOptions.IsEmpty() ? false : true;
                //取是否ROP计划
                this.IsRopPlan = this.SchemaData.GetDynamicValue<bool>("IsRopPlan");
            }

            // The local is overwritten by the out parameter of TryGetVariableValue.
            var preciseSelOption = false;
            this.Option.TryGetVariableValue<bool>("FIsPreciseSelBill", out preciseSelOption);
            // With write-off, the option alone decides precise selection. Without it, the bill
            // must also list compute data. For example, option true with no compute rows gives
            // false.
            if (this.IsWriteOff)
            {
                this.IsPreciseSelBill = preciseSelOption;
            }
            else
            {
                this.IsPreciseSelBill = preciseSelOption && this.ComputeDataObjects.Count > 0;
            }
            // A run covers all plan objects only when no compute data rows are listed and
            // write-off is off.
            this.IsAllPlanObjects = this.ComputeDataObjects.Count == 0 && !this.IsWriteOff;
        }

        /// <summary>
        /// Builds a BOM expand option that expands one level, converts unit quantities and drops
        /// expired materials. It registers the option under its id, replacing any earlier entry
        /// with the same id.
        /// </summary>
        public MemBomExpandOption CreateMrpBomExpandOption(string bomExpandId = null)
        {
            // A null or blank id falls back to BomExpandId_TransferNetDemand.
            if (string.IsNullOrWhiteSpace(bomExpandId))
            {
                bomExpandId = BomExpandId_TransferNetDemand;
            }

            MemBomExpandOption bomOption = new MemBomExpandOption();
            bomOption.BomExpandId = bomExpandId;

            // Only the date part of the run's system time is used for BOM validity.
            bomOption.SysDate = this.SysDateTime.Date;
            bomOption.IsConvertUnitQty = true;
            bomOption.ExpandLevelTo = 1;
            bomOption.DeleteExpireMaterial = true;
            bomOption.DeleteVirtualMaterial = false;
            bomOption.ExpandVirtualMaterial = false;
            bomOption.ExpandSkipRow = false;
            bomOption.DeleteSkipRow = false;

            // This sets the MRP flag on the shared Option itself, so it affects every later reader
            // of Option, not only this BOM option.
            this.Option.SetBomOptionInitByMrpFlag(true);
            // The run's option variables are merged into the BOM option's own option.
            bomOption.Option = bomOption.Option.Merge(this.Option);
            // The indexer overwrites rather than throws, so a repeated id keeps the latest option.
            BomExpandOptionList[bomOption.BomExpandId] = bomOption;
            return bomOption;
        }

        /// <summary>
        /// Created empty in the constructor and filled only by CreateMrpBomExpandOption.
        /// </summary>
        public Dictionary<string, MemBomExpandOption> BomExpandOptionList { get; private set; }
        /// <summary>
        /// Never null after construction, because the constructor creates an option when none is
        /// passed.
        /// </summary>
        public OperateOption Option { get; private set; }
        /// <summary>
        /// Fixed ids used as keys into BomExpandOptionList. The second one is the default for
        /// CreateMrpBomExpandOption.
        /// </summary>
        public readonly string BomExpandId_GetRelativeMaterial = "A774E94F-ADC8-4F51-9626-A98C48E66434";
        public readonly string BomExpandId_TransferNetDemand = "7F6BCD80-6764-4E0F-B18E-A3544EAA69D7";
        public readonly string BomExpandId_AtoCloseDemand = "C9D77EF1-8B64-4DD1-A04C-AEEA69476F5B";


        /// <summary>
        /// 供需优先级(新架构下实例化perform 会重新生成默认的供需优先级，因此下面必须重新添加默认的优先级)
        /// Key: String - FormId;Value: Int - Priority
        /// </summary>
        private Dictionary<string, long> dctSupplyPriorityCache = new Dictionary<string, long>();
        /// <summary>
        /// Self-mapped org id sets. A key's presence is the whole answer for IsDemandOrg and
        /// IsSupplyOrg.
        /// </summary>
        private Dictionary<long, long> dctDemandOrgInfo = new Dictionary<long, long>();
        private Dictionary<long, long> dctSupplyOrgInfo = new Dictionary<long, long>();

        /// <summary>
        /// Sets references to null so large caches can be collected. Any member nulled here throws
        /// NullReferenceException if used later, so Dispose must be the last call on the instance.
        /// </summary>
        public void Dispose()
        {
            //释放内存资源占用
            this.ParentDelayDemandRows = null;
            this.MrpPlanAreaDataView = null;
            this.ListPlanOrders = null;
            this.ListSupplyDataItems = null;
            this.ListRequirementOrders = null;
            this.TransferDemandRows = null;
            this.TransferSupplyZeroRows = null;
            this.TransferSupplyZeroRowIds = null;
            this.ListReserveLinkItems = null;
            this.ListReserveLinkDeletedItems = null;
            this.ReplaceRelaReserveLinkItems = null;
            this.materialDataObjecsCollection = null;
            this.DSMaterialItems = null;
            this.DSMaterialItemsForHierPlan = null;
            this.MaterialDataPkIds = null;
            this.MaterialDataPkIdsEx = null;
            this.MaterialAllAuxIdCache = null;
            this.MaterialPlanAuxIdCache = null;
            this.SupplyManagerDic = null;
            this.SchemaData = null;
            this.DicDemandTypeMap = null;
            this.DicOrderSustitueData = null;
            this.ExpOldSimPLIds = null;
            this.ExpOldSimROIds = null;
            this.BomEntryIdBomIds = null;
            this.BomUseKeyIdMaps = null;
            this.BomBillDataViewCacheGroups = null;
            this.MtrlPlannerIds = null;
            this.MtrlPurchaserIds = null;
            this.MtoAndHITMtrs = null;
            this.DicLowestBomcode = null;
            this.AllMoBillInfoInException = null;
            this.BusDelPlIds = null;
            this.BusDelRoIds = null;
            this.DSMatchOption = null;
        }

        /// <summary>
        /// Must be assigned before GetSupplyManager is called, because it supplies the supply
        /// manager metadata.
        /// </summary>
        public MrpMetadataContext mrpMetadataContext { get; set; }

        /// <summary>
        /// Set in the constructor from MrpDynamicPolicyFactory. Every table name property and
        /// exception row creation reads it.
        /// </summary>
        public AbstractMrpDynamicMeta MrpDynamicMetaContainer { get; set; }

        /// <summary>
        /// 计算数据
        /// </summary>
        [NonSerialized]
        public List<DynamicObject> _computeDataObjects;
        /// <summary>
        /// Rebuilt from the bill's ComputeDataList whenever it is null or empty. A bill with no
        /// compute rows is therefore re-read on every access.
        /// </summary>
        public List<DynamicObject> ComputeDataObjects
        {
            get
            {
                if (this._computeDataObjects == null || this._computeDataObjects.Count == 0)
                {
                    this._computeDataObjects = ((MrpCalcBillView)this.MrpDataObject).ComputeDataList
                            .Select(o => o.DataEntity).ToList();
                }
                return this._computeDataObjects;
            }
        }

        //锁定的物料【物料ID】
        /// <summary>
        /// 物料数据存储表格索引
        /// </summary>
        public List<long> MaterialDataPkIds;

        /// <summary>
        /// A string-keyed companion to MaterialDataPkIds. It starts empty, and Dispose sets it to
        /// null.
        /// </summary>
        public Dictionary<string, long> MaterialDataPkIdsEx;

        /// <summary>
        /// Caches the auxiliary ids per material id. Dispose sets it to null.
        /// </summary>
        public Dictionary<long, IEnumerable<long>> MaterialAllAuxIdCache;

        /// <summary>
        /// Caches the plan auxiliary ids per material id.
        /// </summary>
        public Dictionary<long, IEnumerable<long>> MaterialPlanAuxIdCache;

        /// <summary>
        /// 最低层码
        /// </summary>
        public Dictionary<string, long> DicLowestBomcode { get; set; }

        //物料 供需预测数据表
        //Key （MaterialId)
        //Item :包含物料仅包含相关初始属性
        //[物料ID]  相关计划数据
        //Item:包含物料仅包含相关初始属性
        public Dictionary<long, DynamicObject> DSMaterialItems { get; set; }
        //物料 供需预测数据表
        //Key （MaterialId)
        //Item :包含物料仅包含相关初始属性
        //[物料ID]  相关计划数据
        //Item:包含物料仅包含相关初始属性
        public Dictionary<long, DynamicObject> DSMaterialItemsForHierPlan { get; set; }
        //清除所有的计算结果存储
        //清除计划结果缓存
        public void ClearDSMaterialItems()
        {
            // Only the main supply-demand map is cleared. DSMaterialItemsForHierPlan keeps its
            // entries.
            this.DSMaterialItems.Clear();
        }

        /// <summary>
        /// 物料数据存储表格索引
        /// [物料]
        /// </summary>
        private Dictionary<long, DynamicObject> materialDataObjecsCollection;

        /// <summary>
        /// 获取物料的元数据
        /// </summary>
        /// <param name="materialId"></param>
        /// <returns></returns>
        public DynamicObject MaterialDataObject(long materialId)
        {
            // Returns a cached row, or loads a row when the id is listed in MaterialDataPkIds.
            // Otherwise it returns null.
            DynamicObject result = null;
            if (this.materialDataObjecsCollection.TryGetValue(materialId, out result))
            {
                return result;
            }
            // List.Contains scans the whole list, and ids not listed return null without being
            // cached.
            if (this.MaterialDataPkIds.Contains(materialId))
            {
                // The load uses the run's calc metadata and ComputeId. The result, even null, is
                // cached, so each listed id is loaded at most once.
                result = MrpServiceContainerUtil.LoadMaterialDataToMemory(this.Context, this.MrpDynamicMetaContainer.MrpCalcMetadata, materialId, this.ComputeId);
                this.materialDataObjecsCollection.Add(materialId, result);
            }

            return result;
        }

        /// <summary>
        /// 初始化物料数据存储表格索引
        /// </summary>
        /// <param name="materialItems">加载进来的物料</param>
        public void InitalMaterialData(IEnumerable<DynamicObject> materialItems)
        {
            // Replaces the whole cache, discarding rows that MaterialDataObject loaded before.
            this.materialDataObjecsCollection = new Dictionary<long, DynamicObject>();
            foreach (DynamicObject item in materialItems)
            {
                // MaterialId must be convertible to long. Convert.ToInt64 returns 0 for a null
                // value.
                long key = Convert.ToInt64(item["MaterialId"]);
                DynamicObject dynamicObject = null;
                // On a duplicate MaterialId the first row wins, and later rows with the same id
                // are skipped.
                if (!this.materialDataObjecsCollection.TryGetValue(key, out dynamicObject))
                {
                    this.materialDataObjecsCollection.Add(key, item);
                }
            }
        }

        /// <summary>
        /// 组织物料结构与仓库对应集合
        /// 避免大量循环造成的性能问题
        /// 主仓库
        /// </summary>
        public Dictionary<string, Tuple<long, long>> IssueOrgMtrlStkInfoMaps { get; set; }


        /// <summary>
        /// 组织物料结构与车间对应集合
        /// 避免大量循环造成的性能问题
        /// 主仓库
        /// </summary>
        public Dictionary<string, long> IssueOrgMtrlWorkShopMaps { get; set; }
        /// <summary>
        /// Maps a material key to its auxiliary dimension keys. It starts empty.
        /// </summary>
        public Dictionary<string, List<string>> DicMtrlAuxDimKeys = new Dictionary<string, List<string>>();
        /// <summary>
        /// Holds manually added PPBom material rows. It starts empty.
        /// </summary>
        public List<DynamicObject> PPBomManulAddMaterial = new List<DynamicObject>();
        public List<string> LstOrderSubDeamndId { get; set; }
        public List<long> LstPPBomSelMaterialId { get; set; }
        /// <summary>
        /// The backing lists are created at declaration, so the properties below start non-null.
        /// </summary>
        private List<OriBillInfo> supplyOfHasNextLevelDemand = new List<OriBillInfo>();
        private List<string> usedDemandEntryIds = new List<string>();
        /// <summary>
        /// The setter replaces the whole list, so callers holding the old list stop seeing updates.
        /// </summary>
        public List<OriBillInfo> SupplyOfHasNextLevelDemand { get { return supplyOfHasNextLevelDemand; } set { supplyOfHasNextLevelDemand = value; } }
        public List<String> UsedDemandEntryIds { get { return usedDemandEntryIds; } set { usedDemandEntryIds = value; } }
        /// <summary>
        /// BOM data view cache by id. It is created in the constructor and set to null by Dispose.
        /// </summary>
        public Dictionary<long, DynamicObject> BomBillDataViewCacheGroups { get; set; }

        /// <summary>
        /// 计算结束后BOM结果数据（汇总后）
        /// </summary>
        public Dictionary<DynamicObject, decimal> MrpResultSupplyQty { get; set; }

        /// <summary>
        /// Set by callers. Not read in this class.
        /// </summary>
        public long MinLLC { get; set; }

        /// <summary>
        /// Set by callers. Not read in this class.
        /// </summary>
        public long MaxLLC { get; set; }

        #region 供需优先级
        /// <summary>
        /// 获取供需优先级-根据单据FormId
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="billtypeId"></param>
        /// <returns>供需优先级</returns>
        public long GetSupplyPriority(string formId,string billtypeId)
        {
            // Looks up "formId_billtypeId" first, then formId alone, else returns 0. For example,
            // ("PRD_MO", "X") with no schema entry falls back to the fixed 90, and an unknown
            // FormId gives 0.
            long priority = 0;
            if (!dctSupplyPriorityCache.TryGetValue(string.Format("{0}_{1}",formId,billtypeId), out priority))
            {
                dctSupplyPriorityCache.TryGetValue(formId, out priority);
            }
            return priority;
        }

        //是否是需求组织
        public bool IsDemandOrg(long lOrgId)
        {
            // True when the org appeared as a demand org in the plan areas.
            long lDOrgId = 0;
            return dctDemandOrgInfo.TryGetValue(lOrgId, out lDOrgId);
        }

        public bool IsSupplyOrg(long lOrgId)
        {
            long lDOrgId = 0;
            // Same lookup against the supply org set.
            return dctSupplyOrgInfo.TryGetValue(lOrgId, out lDOrgId);
        }
        /// <summary>
        /// Schema rows count only when selected and when they carry a non-blank bill type.
        /// ToDictionary throws ArgumentException if two selected rows share a FormId and bill type.
        /// </summary>
        private void CacheSupplyBillPriority()
        {
            dctSupplyPriorityCache =
                    SchemaDataView.SupplyOptionList
                    .Where(o => o.IsSelect && !string.IsNullOrWhiteSpace(o.BillTypeId_Id))
                    .ToDictionary(k => string.Format("{0}_{1}", k.FormId_Id, k.BillTypeId_Id), v => v.Priority);
            // Fixed FormId-only entries are added after the schema rows. They serve as fallbacks
            // in GetSupplyPriority and never override a FormId_BillType key.
            dctSupplyPriorityCache["STK_Inventory"] = 99;
            dctSupplyPriorityCache["STK_MISCELLANEOUS"] = 20;
            dctSupplyPriorityCache["PRD_MO"] = 90;
            dctSupplyPriorityCache["PLN_PLANORDER"] = 30;
            dctSupplyPriorityCache["PUR_PurchaseOrder"] = 60;
            dctSupplyPriorityCache["PUR_Requisition"] = 50;
            dctSupplyPriorityCache["PLN_REQUIREMENTORDER"] = 25;
            dctSupplyPriorityCache["SUB_SUBREQORDER"] = 80;
            dctSupplyPriorityCache["STK_TRANSFERIN"] = 10;
        }
        #endregion

        /// <summary>
        /// Set false in the constructor. Not read in this class.
        /// </summary>
        public bool bMtrlShare { get; set; }

        #region 合并策略集合

        /// <summary>
        /// Built once and reused. An empty result is rebuilt on the next call.
        /// </summary>
        private List<AbstractMergeDemandPolicy> _mergeDemandPolicies;

        /// <summary>
        /// 构建合并需求单策略
        /// </summary>
        /// <returns></returns>
        public List<AbstractMergeDemandPolicy> CreateMergeDemandPolicy()
        {
            // Cached policies are returned as the same list instance, so callers share it.
            if (this._mergeDemandPolicies != null && this._mergeDemandPolicies.Count > 0)
            {
                return this._mergeDemandPolicies;
            }
            this._mergeDemandPolicies = new List<AbstractMergeDemandPolicy>();
            // First() throws if the schema has no merge options.
            var mergeSchema = this.SchemaDataView.MergeOptionList.First();
            // 合并全部
            if (mergeSchema.AllowMergeAllSource)
            {
                // The policy order follows the checks below: all sources, then production order
                // lines, then sales order lines, then the POQ date rule.
                this._mergeDemandPolicies.Add(new MergeRuleWithMaterialIdField());
            }
            // 合并生产订单分录行
            if (mergeSchema.AllowFOMerge)
            {
                // The type is compared as the enum's integer text. A match selects entry-level
                // merging, and anything else selects document-level merging.
                if (mergeSchema.FOMergeType == ((int)Enu_DemandMergeType.FOInClude).ToString("D"))
                {
                    this._mergeDemandPolicies.Add(new MergeRuleWithSrcFOEntryIdField());
                }
                else
                {
                    this._mergeDemandPolicies.Add(new MergeRuleWithSrcFOInterIdField());
                }
            }
            // 合并销售订单分录行
            if (mergeSchema.AllowSOMerge)
            {
                // The sales order branch compares against the same FOInClude value.
                if (mergeSchema.SOMergeType == ((int)Enu_DemandMergeType.FOInClude).ToString("D"))
                {
                    this._mergeDemandPolicies.Add(new MergeRuleWithSrcSOEntryIdField());
                }
                else
                {
                    this._mergeDemandPolicies.Add(new MergeRuleWithSrcSOInterIdField());
                }
            }
            // 合并需求日期
            switch ((Enu_POQMergeType)Convert.ToInt32(mergeSchema.POQMergeType))
            {
                case Enu_POQMergeType.KdMergToFirstDay:
                    this._mergeDemandPolicies.Add(new MergeRuleWithPOQToFirstDay());
                    break;
                case Enu_POQMergeType.KdMergToFirstDemand:
                    this._mergeDemandPolicies.Add(new MergeRuleWithPOQToFirstDemand());
                    break;
                case Enu_POQMergeType.KdMergToStartDay:
                    this._mergeDemandPolicies.Add(new MergeRuleWithPOQToStartDay());
                    break;
            }
            return this._mergeDemandPolicies;
        }
        #endregion

        #region 批量生成变量集合
        /// <summary>
        /// [参数变量，值变量/表达式变量]
        /// </summary>
        public Dictionary<string, string> MrpSchemeSqlVarItems { get; private set; }

        /// <summary>
        /// 构建计划方案sql变量集合
        /// </summary>
        /// <returns></returns>
        /// [参数变量，值变量/表达式变量]
        private Dictionary<string, string> CreateMrpSchemaSqlVarDictionary(Context ctx)
        {
            // Keys ignore case, so "mrp.runmode" finds "MRP.RunMode".
            Dictionary<string, string> result = new Dictionary<string, string>(new IgnoreCaseStringComparer());

            // Read directly from the profile service each time the dictionary is built.
            bool isConsign = AppServiceContext.CommonService.GetSystemProfile<bool>(this.Context, 0, "MFG_PLNParam", "IsConsign", false);
            // Most values are SQL literals already quoted, such as "'1'" for IsConsign true.
            // IsWriteOff is bare 1 or 0.
            result["MRP.RunMode"] = string.Format("'{0}'", ((int)this.RunMode).ToString("D"));
            result["MRP.IsConsign"] = string.Format("'{0}'", isConsign ? "1" : "0");
            // These two entries hold the temporary material table names.
            result["MRP.FMaterialEntity"] = this.T_MRP_MATERIALDATA;
            result["MRP.FMaterialEntity_C"] = this.T_MRP_MATERIALDATA_C;
            // IsWriteOff must already be computed by InitalMRPFlag.
            result["MRP.IsWriteOff"] = string.Format("{0}", this.IsWriteOff ? 1 : 0);

            //如果是看板,根据参数决定是否写回
            bool isShowWriteOffQty = false;
            // Only in View mode, and only when the option sets "IsShowWriteOffQty" true, is
            // write-off forced to "1". Otherwise the value from IsWriteOff stands.
            if (this.RunMode == Enu_ModelRunMode.View && this.Option.TryGetVariableValue<bool>("IsShowWriteOffQty", out isShowWriteOffQty))
            {
                if (isShowWriteOffQty)
                {
                    result["MRP.IsWriteOff"] = "1";
                }
            }
            return result;
        }

        /// <summary>
        /// Turns one plan scheme field of SchemaData into an SQL literal. A missing context,
        /// metadata, field or sub-entity row returns defValue, which is "null" by default.
        /// </summary>
        private string GetMrpParamSqlVarValue(Context ctx, string paramKey, string defValue = "null")
        {
            if (ctx == null)
                return defValue;

            var schemeMetadata = AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_PLANSCHEME") as FormMetadata;
            if (schemeMetadata == null)
                return defValue;

            var schemeField = schemeMetadata.BusinessInfo.GetField(paramKey);

            if (schemeField == null || schemeField.DynamicProperty == null)
                return defValue;

            object paramValue = null;

            // Head fields are read from SchemaData itself. Sub-head fields are read from the first
            // row of their child collection.
            if (schemeField.Entity is HeadEntity)
            {
                paramValue = schemeField.DynamicProperty.GetValue(this.SchemaData);
            }
            else if (schemeField.Entity is SubHeadEntity)
            {
                var childData = schemeField.Entity.DynamicProperty.GetValue<DynamicObjectCollection>(this.SchemaData);
                if (childData == null || childData.Count <= 0)
                    return defValue;

                paramValue = schemeField.DynamicProperty.GetValue(childData.First());
            }
            else
            {
                // Fields on any other entity kind are rejected with NotSupportedException carrying
                // the key.
                throw new NotSupportedException(string.Format(ResManager.LoadKDString("不支持的变量或表达式：{0}", "015095000003057", SubSystemType.PLN), paramKey));
            }

            if (schemeField.DynamicProperty.PropertyType == typeof(bool))
            {
                // Booleans become quoted '1' or '0'.
                return Convert.ToBoolean(paramValue) ? "'1'" : "'0'";
            }

            if (schemeField.DynamicProperty.PropertyType == typeof(string))
            {
                // Strings are quoted with inner quotes doubled, so it's becomes 'it''s'. A null
                // string gives ''.
                return string.Format("'{0}'", (paramValue as string ?? string.Empty).Replace("'", "''"));
            }

            if (schemeField.DynamicProperty.PropertyType == typeof(DateTime))
            {
                DateTime dateStr;
                // A value that does not parse falls back to KDTimeZone.MinSystemDateTime,
                // formatted to the second.
                if (!DateTime.TryParse(Convert.ToString(paramValue), out dateStr))
                {
                    dateStr = KDTimeZone.MinSystemDateTime;
                }

                return string.Format("'{0}'", dateStr.ToString("yyyy-MM-dd HH:mm:ss"));
            }

            // Other value types, such as numbers, are returned unquoted through Convert.ToString.
            if (typeof(ValueType).IsAssignableFrom(schemeField.DynamicProperty.PropertyType))
            {
                return Convert.ToString(paramValue);
            }
            // Reference types other than string fall through to defValue.
            return defValue;
        }
        #endregion

        #region 修改元数据动态对象名称

        /// <summary>
        /// 临时数据表
        /// </summary>
        public string T_MRP_MATERIALDATA
        {
            get
            {
                // These properties read the current table names from the dynamic metadata, so they
                // follow any table swap that the container makes.
                return this.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntity("FMaterialEntity").TableName;
            }
        }
        public string T_MRP_MATERIALDATA_C
        {
            get
            {
                Entity materialEntity = this.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntity("FMaterialEntity");
                // The name is built as "TableName_Suffix" from the first split table. The entity
                // must define at least one split table.
                return string.Format("{0}_{1}", materialEntity.TableName, materialEntity.SplitTables[0].Suffix);
            }
        }

        /// <summary>
        /// 计算单据
        /// </summary>
        public string T_MRP_COMPUTEBILL
        {
            get
            {
                // Table of the compute bill head.
                return MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntity("FBillHead").TableName;
            }
        }

        /// <summary>
        /// 需求测试表
        /// </summary>
        public string T_MRP_DEMANDDATA
        {
            get
            {
                // Main demand table. The _F and _W variants below add the first and second split
                // table suffixes.
                return MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntity("FDemandEntity").TableName;
            }
        }

        /// <summary>
        /// 需求测试表
        /// </summary>
        public string T_MRP_DEMANDDATA_F
        {
            get
            {
                Entity tmpBillEntity = MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntity("FDemandEntity");
                // The suffix comes from split table 0.
                return string.Format("{0}_{1}", tmpBillEntity.TableName, tmpBillEntity.SplitTables[0].Suffix);
            }
        }

        /// <summary>
        /// 需求定义写回表
        /// </summary>
        public string T_MRP_DEMANDDATA_W
        {
            get
            {
                Entity tmpBillEntity = MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntity("FDemandEntity");
                // The suffix comes from split table 1, so the demand entity needs at least two
                // split tables.
                return string.Format("{0}_{1}", tmpBillEntity.TableName, tmpBillEntity.SplitTables[1].Suffix);
            }
        }

        /// <summary>
        /// 关系集临时表
        /// </summary>
        public string T_MRP_WRITEOFFRELATION
        {
            // Relation table name taken from the entity key as given.
            get { return MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntity("FWtiteOffEntity").TableName; }
        }

        /// <summary>
        /// 供给数据表
        /// </summary>
        public string T_MRP_SUPPLYDATA
        {
            get
            {
                // Supply data table.
                return MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntity("FSupplyEntity").TableName;
            }
        }

        /// <summary>
        /// 异常结果表
        /// </summary>
        public string T_MRP_EXCEPTIONDATA
        {
            get
            {
                // Exception result table. GetOrCreateExceptionRow creates rows of this entity's
                // type.
                return MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntity("FExceptionEntity").TableName;
            }
        }
        /// <summary>
        /// 生成单据单号
        /// </summary>
        public string T_MRP_NetAdjustData
        {
            get
            {
                // Adjustment data table.
                return MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntity("FAdjustEntity").TableName;
            }
        }

        /// <summary>
        /// 运算数据表
        /// </summary>
        public string T_MRP_COMPUTEDATA
        {
            get
            {
                // Compute data table.
                return MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntity("FComputeEntity").TableName;
            }
        }

        /// <summary>
        /// 计划范围表
        /// </summary>
        public string T_MRP_PLANAREADATA
        {
            get
            {
                // Plan area table.
                return MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntity("FPlanAreaEntity").TableName;
            }
        }

        /// <summary>
        /// 进度表
        /// </summary>
        public string T_MRP_PROGRESSDATA
        {
            get
            {
                // Progress table.
                return MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntity("FProgressEntity").TableName;
            }
        }

        /// <summary>
        /// 重置计算表格名称，回归原始表
        /// </summary>
        public void ResetMetadataTable()
        {
            // Hands cleanup to the metadata container. Table name properties read after this
            // reflect whatever the container then holds.
            this.MrpDynamicMetaContainer.CleanMrpDynamicMeta(this.Context);
        }
        #endregion

        #region 生成单据单号
        /// <summary>
        /// 获取单据测试表编码列表
        /// 暂时以100为一个区间。
        /// </summary>
        /// <param name="businessInfo"></param>
        /// <param name="billTypeId"></param>
        /// <returns></returns>
        private Queue<string> GetListBillNo(BusinessInfo businessInfo,string billTypeId)
        {
            // Numbers are fetched in batches of 100 per FormId and bill type.
            int intNumber = 100;//默认为一次性获取数量
            Queue<string> curBillList = new Queue<string>();
            var listBillNo = AppServiceContext.BusinessDataService.GetListBillNO(this.Context, businessInfo, businessInfo.GetForm().Id, intNumber, string.Empty, billTypeId);
            // Queue order keeps the order returned by the service.
            listBillNo.ForEach(o => curBillList.Enqueue(o));
            return curBillList;
        }

        /// <summary>
        /// Created in the constructor and read only by GetBillNo.
        /// </summary>
        private Dictionary<string, Queue<string>> BillNoPool { get; set; }

        /// <summary>
        /// Hands out the next pooled number for the form and bill type. When the queue is missing
        /// or empty, it fetches a new batch. For example, the 101st call for one key triggers the
        /// second fetch.
        /// </summary>
        public string GetBillNo(BusinessInfo businessInfo,string billTypeId)
        {
            Queue<string> listBillNo = new Queue<string>();
            string strKey = String.Format("{0}_{1}",businessInfo.GetForm().Id,billTypeId);
            // The local queue is only a placeholder. TryGetValue overwrites it.
            if (this.BillNoPool.TryGetValue(strKey, out listBillNo) && !listBillNo.IsEmpty())
            {
                return listBillNo.Dequeue();
            }
            else
            {
                listBillNo = this.GetListBillNo(businessInfo, billTypeId);
                // The new batch replaces the empty queue. If the service returns no numbers,
                // Dequeue throws InvalidOperationException.
                this.BillNoPool[strKey] = listBillNo;
                return listBillNo.Dequeue();
            }
        }
        #endregion

        #region 异常数据集合
        /// <summary>
        /// 异常集合
        /// </summary>
        public ConcurrentDictionary<string, MrpExceptionContext> MrpExceptionCollection { get; set; }

        /// <summary>
        /// 存储调整库里边对应关系
        /// </summary>
        public Dictionary<string, DynamicObject> MrpAdjustRelation { get; set; }


        /// <summary>
        /// Entries have the form "FormId||InterId||EntryId", written by AddMoBillInfoInException.
        /// </summary>
        private HashSet<string> lstMokeyInException = new HashSet<string>();

        /// <summary>
        /// 存储调整库里边对应关系
        /// </summary>
        public HashSet<string> AllMoBillInfoInException
        {
            // Dispose sets this to null, and then AddMoBillInfoInException would throw.
            get
            {
                return lstMokeyInException;
            }
            set
            {
                lstMokeyInException = value;
            }
        }

        /// <summary>
        /// 根据业务单据交易号和分录Id
        /// 搜索存在的异常情况
        /// </summary>
        /// <param name="interId"></param>
        /// <param name="entryId"></param>
        /// <param name="formId"></param>
        /// <param name="exceptionGroup"></param>
        /// <returns></returns>
        public MrpExceptionContext GetOrCreateExceptionRow(string interId, string entryId, string formId, MrpExceptionGroup exceptionGroup)
        {
            // The MO key is recorded on every call, before the lookup, even when the exception row
            // already exists.
            AddMoBillInfoInException(formId, interId, entryId);
            MrpExceptionContext tmpItem = null;
            // The key combines form, document, entry and the group's integer text, so each group
            // per line gets its own row.
            string exceptionKey = MrpExceptionContext.BuildExceptionKey(formId,interId,entryId,((int)exceptionGroup).ToString("D"));
            // An existing row is returned unchanged. Only a miss creates a new row.
            if (MrpExceptionCollection.TryGetValue(exceptionKey, out tmpItem))
            {
                return tmpItem;
            }
            tmpItem = new MrpExceptionContext();
            tmpItem.RelationInterId = interId;
            //有可能单据ID 来自平台值处理过有可能。末尾添加|0
            tmpItem.RelationFormId = formId;
            tmpItem.RelationEntryId = entryId;
            tmpItem.ExceptionGroup = exceptionGroup;
            //创建对象
            var entityType = this.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntity("FExceptionEntity").DynamicObjectType;
            // The row is a fresh instance of the exception entity's dynamic type and stays empty
            // until the caller fills it.
            tmpItem.ExceptionRow = (DynamicObject)entityType.CreateInstance();
            // The new row is stored under its SingleKey.
            AddExceptionRow(tmpItem);
            return tmpItem;
        }

        /// <summary>
        /// 将MO计划Id记录下来，用于后续的差异计算
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="interId"></param>
        /// <param name="entryId"></param>
        private void AddMoBillInfoInException(string formId, string interId, string entryId)
        {
            // 如果是模拟的
            if (!this.IsSimulateAdjustWillInDate)
            {
                // Nothing is recorded unless simulate-adjust is active, as computed by
                // IsSimulateAdjustWillInDate.
                return;
            }
            // 如果不是下游的计划订单，生产订单和委外订单，跳过
            if (!formId.EqualsIgnoreCase("PLN_PLANORDER") && !formId.EqualsIgnoreCase("PRD_MO") && !formId.EqualsIgnoreCase("SUB_SUBREQORDER"))
            {
                return;
            }
            // An entry id of "0" counts as no entry. For example, ("PRD_MO", "1001", "0") records
            // "PRD_MO||1001||".
            String entryIdStr = entryId.StringNullTrim();
            if (entryIdStr.Equals("0"))
            {
                entryIdStr = "";
            }
            // HashSet ignores repeats of the same key.
            AllMoBillInfoInException.Add(string.Format("{0}||{1}||{2}", formId, interId, entryIdStr));
        }

        /// <summary>
        /// 添加异常记录行
        /// </summary>
        /// <param name="mrpExceptionContext"></param>
        public void AddExceptionRow(MrpExceptionContext mrpExceptionContext)
        {
            // On an existing key the update delegate returns the stored value, so the first
            // context added under a key is kept.
            MrpExceptionCollection.AddOrUpdate(mrpExceptionContext.SingleKey, mrpExceptionContext, (key, value) => value);
        }
        #endregion

        /// <summary>
        /// 交运缓存
        /// </summary>
        public List<ReleaseRowInfo> ReleaseRowInfos { get; set; }

        #region 计划主控组缓存

        /// <summary>
        /// Private cache, and it also holds null results.
        /// </summary>
        private Dictionary<long, DynamicObject> SupplyManagerDic { get; set; }

        /// <summary>
        /// Loads a supply manager by id once per run. A missing id is cached as null and not
        /// queried again.
        /// </summary>
        public DynamicObject GetSupplyManager(long pkId)
        {
            DynamicObject manager = null;
            if (!SupplyManagerDic.TryGetValue(pkId, out manager))
            {
                // Uses mrpMetadataContext, which must be set before the first call.
                var items = AppServiceContext.ViewService.LoadWithCache(this.Context, new object[] { pkId }, mrpMetadataContext.SupplyManageMetadata.BusinessInfo.GetDynamicObjectType());
                if (!items.IsEmpty())
                {
                    manager = items.First();
                }
                SupplyManagerDic.Add(pkId, manager);
            }
            return manager;
        }
        #endregion

        #region 物料拆分组(生成需求方式)缓存
        public Dictionary<long, DynamicObject> DemandSplitSetDic { get; set; }

        /// <summary>
        /// A pure lookup that returns null when the material has no entry. This class never loads
        /// into the map.
        /// </summary>
        public DynamicObject GetDemandSplitSet(long materialId)
        {
            DynamicObject demandSplitSet = null;
            DemandSplitSetDic.TryGetValue(materialId, out demandSplitSet);
            return demandSplitSet;
        }
        #endregion

        #region 运算结果存储队列

        #region 运算结果临时存储队列
        /// <summary>
        /// 需求级计划结果队列
        /// </summary>
        public List<DynamicObject> TransferDemandRows { get; set; }

        /// <summary>
        /// 零供给行队列
        /// </summary>
        public List<DynamicObject> TransferSupplyZeroRows { get; set; }

        /// <summary>
        /// 零供给供给行对需求行ID集合
        /// </summary>
        public HashSet<string> TransferSupplyZeroRowIds { get; set; }

        /// <summary>
        /// 需求级计划结果队列
        /// </summary>
        public List<DynamicObject> ListPlanOrders { get; set; }

        /// <summary>
        /// 运算形成的需求数据
        /// </summary>
        public List<DynamicObject> ListSupplyDataItems { get; set; }

        /// <summary>
        /// 运算结果引起的需求数据
        /// </summary>
        public List<DynamicObject> ListRequirementOrders { get; set; }

        /// <summary>
        /// 交运关系集
        /// </summary>
        public List<DynamicObject> ListReserveLinkItems { get; set; }
        /// <summary>
        /// 删除的交运关系集
        /// </summary>
        public List<Object> ListReserveLinkDeletedItems { get; set; }
        /// <summary>
        /// 重新替换的相关交运关系集
        /// </summary>
        public List<DynamicObject> ReplaceRelaReserveLinkItems { get; set; }
        #endregion

        #region 运算结果写回临时存储队列
        /// <summary>
        /// 清除计划结果缓存
        /// </summary>
        public void ClearCacheItems()
        {
            // Empties the per-pass result queues and the result quantity map. The material caches,
            // exceptions and bill number pools are not touched.
            this.MrpResultSupplyQty.Clear();
            this.ListPlanOrders.Clear();
            this.ListSupplyDataItems.Clear();
            this.ListRequirementOrders.Clear();
            this.ListReserveLinkItems.Clear();
            this.ListReserveLinkDeletedItems.Clear();
            this.ReplaceRelaReserveLinkItems.Clear();
            this.TransferDemandRows.Clear();
            this.TransferSupplyZeroRows.Clear();
            this.TransferSupplyZeroRowIds.Clear();
        }
        #endregion
        #endregion

        #region 组织功能
        /// <summary>
        /// Keys have the form "funcInt_orgId". Values are shared across threads.
        /// </summary>
        private ConcurrentDictionary<String, bool> dctOrgFuncCache = new ConcurrentDictionary<string, bool>();

        /// <summary>
        /// 当前账套内，组织是否具有相应组织功能
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lOrgId"></param>
        /// <param name="func"></param>
        /// <returns></returns>
        public bool HasOrgFunc(Context ctx, long lOrgId, BOSEnums.Enu_OrgFuncs func)
        {
            bool isOpen = false;
            if (this.dctOrgFuncCache.TryGetValue(string.Format("{0}_{1}", ((int)func).ToString("D"), lOrgId), out isOpen))
            {
                return isOpen;
            }
            var formMetadata = AppMetadataContext.LoadWithNoVerCheck(ctx, "ORG_Organizations") as FormMetadata;
            // Only the first loaded org is used. A null result leaves isOpen false and caches
            // nothing, so the lookup repeats on later calls.
            OrganizationView currentOrganization = (OrganizationView)MFGDataManagerUtil.LoadDataWithCache(ctx, new object[] { lOrgId }, formMetadata.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();
            if (currentOrganization != null)
            {
                // Function codes are matched as their integer text within OrgFunctions.
                isOpen = currentOrganization.OrgFunctions.Contains(string.Format("{0}", ((int)func).ToString("D")));
                // 数据一起加载，避免多次访问缓存
                foreach (BOSEnums.Enu_OrgFuncs orgFunc in Enum.GetValues(typeof(BOSEnums.Enu_OrgFuncs)))
                {
                    var funcKey = ((int)orgFunc).ToString("D");
                    // AddOrUpdate keeps any value already cached for a key.
                    dctOrgFuncCache.AddOrUpdate(string.Format("{0}_{1}", funcKey, lOrgId),
                        currentOrganization.OrgFunctions.Contains(string.Format("{0}", funcKey)),
                        (k, v) => v);
                }
            }
            return isOpen;
        }
        #endregion
        #region 表索引

        /// <summary>
        /// 表索引后缀
        /// </summary>
        public long TableIndex
        {
            get
            {
                // Taken from the container's current table suffix on each read.
                return MrpDynamicMetaContainer.MrpTableSuffix;
            }
        }
        #endregion 

        #region 排序队列上下文

        /// <summary>
        /// 获取自定义的需求排序队列
        /// 该队列可指定如何取需求
        /// 默认排序规则：计算客户端丢的表索引数据。信息部顺序是主协同顺序
        /// </summary>
        /// <returns></returns>
        /// [单据FormId,优先级]
        public Dictionary<string, string> FormIdIndex { get; private set; }
        /// <summary>
        /// 需求排序队列
        /// 默认排序规则：优先级、需求日期、单据Id、交易号
        /// </summary>
        public LinkedList<KeyValuePair<string, string>> SortPropertys { get; private set; }

        /// <summary>
        /// 自动定义优先级及优先级排序队列-如果不存在自定义按需求日期排序
        /// 需求排序优先级越低排在前面（有订单还没处理到未来需求就不会，不明数据需求也不会被计算，剩下的都是无效需求）
        /// 优先级 需求日期 需求单据ID 需求单据交易号
        /// 执行顺序 需求BOM-计划订单->需求BOM-生产订单->需求BOM-备料清单->冻结需求->需求预测->库存计划->备料计划
        /// </summary>
        private void InitDemandQueueContext()
        {
            // The ranks are strings from "99" down to "86". Add throws on a duplicate FormId,
            // which the empty check prevents on the first fill.
            if (this.FormIdIndex.IsEmpty())
            {
                //库存计划、冻结预测和计划订单不计算优先级。默认值为
                this.FormIdIndex.Add("STK_Inventory", "99");//库存计划
                this.FormIdIndex.Add("BD_SAFESTOCKBILL", "98");//冻结预测
                this.FormIdIndex.Add("SAL_SaleOrder", "97");//SO
                this.FormIdIndex.Add("PRD_PPBOM", "96");//ppBom
                this.FormIdIndex.Add("SUB_PPBOM", "95");//ppBom
                this.FormIdIndex.Add("PLN_PLANORDER", "94");//计划订单
                this.FormIdIndex.Add("PLN_FORECAST", "93");
                this.FormIdIndex.Add("PRD_FeedMtrl", "92");
                this.FormIdIndex.Add("PRD_ReturnMtrl", "91");
                this.FormIdIndex.Add("SUB_FEEDMTRL", "90");
                this.FormIdIndex.Add("SUB_RETURNMTRL", "89");
                this.FormIdIndex.Add("STK_TRANSFEROUT", "88");
                this.FormIdIndex.Add("STK_MisDelivery", "87");
                this.FormIdIndex.Add("PLN_REQUIREMENTORDER", "86");
            }
            // With Priority descending, rank 99 sorts before 86. Ties are broken by date
            // ascending, then FormId descending, then document and entry ascending.
            if (this.SortPropertys.IsEmpty())
            {
                //构建执行模式
                //1 执行相关优先级和需求日期
                this.SortPropertys.AddLast(new KeyValuePair<string, string>("Priority", "desc"));
                this.SortPropertys.AddLast(new KeyValuePair<string, string>("SortDate", "asc"));
                //2 执行相关属性类交易号 单据号 分录号排序
                this.SortPropertys.AddLast(new KeyValuePair<string, string>("RelationFormId_Id", "desc"));
                this.SortPropertys.AddLast(new KeyValuePair<string, string>("RelationInterId", "asc"));
                this.SortPropertys.AddLast(new KeyValuePair<string, string>("RelationEntryId", "asc"));
            }
        }

        /// <summary>
        /// 获取系统控制参数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="formId"></param>
        /// <param name="orgId"></param>
        /// <param name="key"></param>
        /// <param name="defValue"></param>
        /// <returns></returns>
        public T GetSystemProfile<T>(string formId, long orgId, string key, T defValue)
        {
            // Reads a profile value for any form, org and key through the MFG common service.
            // Nothing is cached here.
            return AppServiceContext.GetMFGService<ICommonService>().GetSystemProfile<T>(this.Context, orgId, formId, key, defValue);
        }

        #endregion

        /// <summary>
        /// Null until InitDSMatchOption runs. Dispose sets it back to null.
        /// </summary>
        public DSMatchOption DSMatchOption { get; set; }

        /// <summary>
        /// 初始化产品档案专用的计划匹配过程
        /// </summary>
        public void InitDSMatchOption()
        {
            // Builds a match option for all flex items, loads the auxiliary property definition
            // and value metadata, and stores the list of auxiliary property rows in the option.
            DSMatchOption option = new DSMatchOption();
            option.MatchType = Enu_AuxPropIdMatchType.KdAllFlexItem;
            option.AuxPropertyDefMetadata = AppServiceContext.MetadataService.Load(this.Context, "BD_FLEXAUXPROPERTY", true) as FormMetadata;
            option.AuxPropertyValueMetadata = AppServiceContext.MetadataService.Load(this.Context, "BD_FLEXSITEMDETAILV", true) as FormMetadata;
            //加载相关辅助属性设置信息

            var strSqlStr = String.Format("SELECT FID FROM T_BD_FLEXAUXPROPERTY WHERE FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' ");//上下文替换
            // The query keeps rows with fixed document and forbid status values. Rows are loaded
            // through the shared data cache.
            var rst = MFGDataManagerUtil.LoadDataWithCache(this.Context, option.AuxPropertyDefMetadata.BusinessInfo.GetDynamicObjectType(), strSqlStr);
            // Later matching reads the rows from the option under "AllAuxPropertyItems".
            option.Option.SetVariableValue("AllAuxPropertyItems", rst);

            // Assigned last, so DSMatchOption is set only after loading succeeds.
            this.DSMatchOption = option;

        }
    }
}
