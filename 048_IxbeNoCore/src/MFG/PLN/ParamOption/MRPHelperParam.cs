/*
 * These are parameter and option objects for MRP and MPS computation, with no computation of their
 * own. Some filter exception-message and period-plan queries. MPSComputeOption is a shared context
 * of lookup caches, form metadata and the lists that collect new plan and requirement orders.
 * Others carry scheduling inputs, supply-org rates and demand/supply scope.
 * MRPCalDataAnalysisOption holds temp-table names; its TM_ properties must be set before
 * BuildTMTables, because that method copies whatever values they hold at that moment into
 * TMTables.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.Core.BD;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.Core.MFG.PLN.ParamOption
{
    /// <summary>
    /// Serializable applies to the instance fields, and here each one is a string, bool, long or
    /// list of those.
    /// </summary>
    [Serializable]
    public class ExpMsgAdjustOption
    {
        /// <summary>
        /// Every list property starts empty, so callers can Add to it without a null check.
        /// ComputeNo, ComputeId and the two material numbers stay null until set.
        /// </summary>
        public ExpMsgAdjustOption()
        {
            OrgIds = new List<long>();
            QueryObject = new List<string>();
            MtoNos = new List<string>();
            ExceptionType = new List<string>();
            PlanStrategy = new List<string>();
            MoStatus = new List<string>();
            WoStatus = new List<string>();
        }
        public List<long> OrgIds { get; set; }
        public string ComputeNo { get; set; }
        public string ComputeId { get; set; }
        public string BeginMtrlNumber { get; set; }
        public string EndMtrlNumber { get; set; }
        public List<string> MtoNos { get; set; }
        public bool DisEmptyMtoNo { get; set; }
        public List<string> ExceptionType { get; set; }
        public List<string> PlanStrategy { get; set; }
        public List<string> MoStatus { get; set; }
        public List<string> WoStatus { get; set; }
        public List<string> QueryObject { get; set; }

        /// <summary>
        /// These ids are not set by the constructor, so an unset id reads as 0.
        /// </summary>
        public long MWorkShopId { get; set; }
        public long MSupplierId { get; set; }
        public long MPlanerId { get; set; }
        public long MBuyerId { get; set; }
        public long MApplicantId { get; set; }
    }

    /// <summary>
    /// Shared state for one MPS computation. Properties backed by explicit fields start as empty
    /// collections. The auto-properties start null: ComputeBillObject, ComputeDatas, MtrlScope,
    /// SupplyRegion, SupplyDatas, AuxPropFieldPropertys and the three FormMetadata properties.
    /// </summary>
    public class MPSComputeOption
    {
        private Dictionary<string, MPSSchSupOrgParam> demandRelationSupplyOrgs = new Dictionary<string, MPSSchSupOrgParam>();
        /// <summary>
        /// The setter swaps in a whole new dictionary, so any reference taken from the getter
        /// earlier keeps pointing at the old instance and will not see later additions.
        /// </summary>
        public Dictionary<string, MPSSchSupOrgParam> DemandRelationSupplyOrgs
        {
            get { return demandRelationSupplyOrgs; }
            set { demandRelationSupplyOrgs = value; }
        }
        /// <summary>
        /// 供应日负荷明细
        /// </summary>
        private Dictionary<long, IGrouping<long, DynamicObject>> supplyCentersDailyLoad = new Dictionary<long, IGrouping<long, DynamicObject>>();

        /// <summary>
        /// 供应日负荷明细
        /// </summary>
        public Dictionary<long, IGrouping<long, DynamicObject>> SupplyCentersDailyLoad
        {
            // Keyed by a long id. Each value is a read-only IGrouping of rows, so updating one
            // entry's rows means storing a new grouping under that key.
            get { return supplyCentersDailyLoad; }
            set { supplyCentersDailyLoad = value; }
        }

        /// <summary>
        /// 日期类型工作日历
        /// </summary>
        private Dictionary<long, DynamicObjectCollection> workCalDic = new Dictionary<long, DynamicObjectCollection>();

        /// <summary>
        /// 日期类型工作日历
        /// </summary>
        public Dictionary<long, DynamicObjectCollection> WorkCalDic
        {
            // Maps a long id to a DynamicObjectCollection; looking up an id that is absent throws
            // with the indexer but not with TryGetValue.
            get { return workCalDic; }
            set { workCalDic = value; }
        }
        /// <summary>
        /// 生成计划订单
        /// </summary>
        private List<DynamicObject> newPLanOrders = new List<DynamicObject>();
        /// <summary>
        /// 生成计划订单
        /// </summary>
        public List<DynamicObject> NewPlanOrders
        {
            // The getter returns the live list, so orders added through NewPlanOrders land in the
            // object that other holders of this option also see.
            get { return newPLanOrders; }
            set { newPLanOrders = value; }
        }
        /// <summary>
        /// 计划订单元数据
        /// </summary>
        public FormMetadata PlanOrderMetadata { get; set; }

        /// <summary>
        /// 生成需求订单
        /// </summary>
        private List<DynamicObject> newREQOrders = new List<DynamicObject>();
        /// <summary>
        /// 生成需求订单
        /// </summary>
        public List<DynamicObject> NewREQOrders
        {
            // This list is separate from NewPlanOrders, and nothing here moves orders between the
            // two.
            get { return newREQOrders; }
            set { newREQOrders = value; }
        }
        /// <summary>
        /// 需求订单元数据
        /// </summary>
        public FormMetadata RequirementOrderMetadata { get; set; }

        /// <summary>
        /// 物料内码
        /// </summary>
        private Dictionary<string, long> materialDataPkIds = new Dictionary<string, long>();
        /// <summary>
        /// 物料内码
        /// </summary>
        public Dictionary<string, long> MaterialDataPkIds
        {
            // Keyed by string. Dictionary keys compare ordinally and are case-sensitive unless a
            // comparer is passed when the dictionary is replaced.
            get { return materialDataPkIds; }
            set { materialDataPkIds = value; }
        }
        /// <summary>
        /// 物料换算率
        /// </summary>
        private Dictionary<string, IxbeNo.Core.BD.UnitConvert> materialDataUC = new Dictionary<string, IxbeNo.Core.BD.UnitConvert>();
        /// <summary>
        /// 物料换算率
        /// </summary>
        public Dictionary<string, IxbeNo.Core.BD.UnitConvert> MaterialDataUC
        {
            // The type is written fully qualified as IxbeNo.Core.BD.UnitConvert, which is the same
            // type the using IxbeNo.Core.BD directive brings into scope.
            get { return materialDataUC; }
            set { materialDataUC = value; }
        }

        /// <summary>
        /// 计算单对象
        /// </summary>
        public DynamicObject ComputeBillObject { get; set; }
        /// <summary>
        /// 计算单数据方案
        /// </summary>
        public List<DynamicObject> ComputeDatas { get; set; }
        /// <summary>
        /// 计算范围物料
        /// </summary>
        public List<string> MtrlScope { get; set; }
        /// <summary>
        /// 供应区域-组织对应数据集
        /// </summary>
        public Dictionary<string, List<DynamicObject>> SupplyRegion { get; set; }
        /// <summary>
        /// 供应单
        /// </summary>
        public List<DynamicObject> SupplyDatas { get; set; }
        /// <summary>
        /// 关联对象元数据
        /// </summary>
        public FormMetadata LinkMeta { get; set; }
        /// <summary>
        /// 关联对象
        /// </summary>
        private List<DynamicObject> reserveLinkDatas = new List<DynamicObject>();
        /// <summary>
        /// 关联对象
        /// </summary>
        public List<DynamicObject> ReserveLinkDatas
        {
            // The list form of the linked objects. DicReserveLinkDatas below is a separate
            // instance, and nothing in this class keeps the two in step.
            get { return reserveLinkDatas; }
            set { reserveLinkDatas = value; }
        }

        /// <summary>
        /// Material objects keyed by a long id, starting empty.
        /// </summary>
        private Dictionary<long, DynamicObject> mtrlObjectDic = new Dictionary<long, DynamicObject>();
        public Dictionary<long, DynamicObject> MtrlObjectDic
        {
            get { return mtrlObjectDic; }
            set { mtrlObjectDic = value; }
        }

        /// <summary>
        /// Unit objects keyed by a long id, starting empty like MtrlObjectDic.
        /// </summary>
        private Dictionary<long, DynamicObject> unitObjectDic = new Dictionary<long, DynamicObject>();
        public Dictionary<long, DynamicObject> UnitObjectDic
        {
            get { return unitObjectDic; }
            set { unitObjectDic = value; }
        }
        private Dictionary<string, DynamicObject> dicReserveLinkDatas = new Dictionary<string, DynamicObject>();
        /// <summary>
        /// 关联对象
        /// </summary>
        public Dictionary<string, DynamicObject> DicReserveLinkDatas
        {
            // The string-keyed form of the linked objects. Because it is a dictionary, only one
            // object can be stored per key, while ReserveLinkDatas can hold duplicates.
            get { return dicReserveLinkDatas; }
            set { dicReserveLinkDatas = value; }
        }

        /// <summary>
        /// 辅助属性元数据
        /// </summary>
        public FormMetadata AuxMeta { get; set; }
        /// <summary>
        /// 辅助属性列属性
        /// </summary>
        public Dictionary<long, DynamicProperty> AuxPropFieldPropertys { get; set; }
    }

    /// <summary>
    /// 排产处理参数
    /// </summary>
    public class MPSSchedProcessOption
    {
        /// <summary>
        /// 需求当日剩余需求数量
        /// </summary>
        public decimal CurDayRemainDl { get; set; }
        /// <summary>
        /// 能力中心ID
        /// </summary>
        public long CenterId { get; set; }
        /// <summary>
        /// 需求数据
        /// </summary>
        public DynamicObject CurDemandObj { get; set; }
        /// <summary>
        /// 能力中心数据
        /// </summary>
        public DynamicObject CenterObj { get; set; }
        /// <summary>
        /// 排产开始时间
        /// </summary>
        public DateTime ShceduleStarTime { get; set; }
        /// <summary>
        /// 供应组织
        /// </summary>
        public long CurSupplyOrgId { get; set; }
        /// <summary>
        /// 下推单据的下达类型
        /// </summary>
        public string MPSOrderReleseType { get; set; }
        /// <summary>
        /// 基本单位
        /// </summary>
        public DynamicObject BaseUnitIdObj { get; set; }
    }
    /// <summary>
    /// 供需关系组织区域配置
    /// </summary>
    public class MPSSchSupOrgParam
    {
        /// <summary>
        /// 供应区域类型，SUP：供应组织， RGN:供应区域
        /// </summary>
        public string SupOrgType { get; set; }
        
        /// <summary>
        /// Maps a long org id to four decimals. Tuple items are read-only, so changing any one of
        /// the four values means storing a new Tuple for that id.
        /// </summary>
        private Dictionary<long, Tuple<decimal, decimal, decimal, decimal>> orgSupplyRate = new Dictionary<long, Tuple<decimal, decimal, decimal, decimal>>();
        /// <summary>
        /// 供应组织
        /// </summary>
        public Dictionary<long, Tuple<decimal, decimal, decimal, decimal>> OrgSupplyRate
        {
            get { return orgSupplyRate; }
            set { orgSupplyRate = value; }
        }
    }

    /// <summary>
    /// Scope for one MRP calculation: demand and supply org ids, maps from form id to a set of bill
    /// types, and scheme data tuples. The constructor creates all five as empty collections.
    /// </summary>
    [Serializable]
    public class MrpCalculatingInfo
    {
        public MrpCalculatingInfo()
        {
            DemandOrgIds = new List<long>();
            SupplyOrgIds = new List<long>();
            // Each form id can be a key only once. Its bill types sit in a HashSet, so adding the
            // same bill type twice under one form id keeps a single entry.
            DemandFormIdBillTypeMaps = new Dictionary<string, HashSet<string>>();
            SupplyFormIdBillTypeMaps = new Dictionary<string, HashSet<string>>();
            // Each entry is a Tuple of two strings and a DynamicObject; its items are read-only
            // once the tuple is built.
            ComputeInfoSchemeDatas = new List<Tuple<string, string, DynamicObject>>();
        }
        public List<long> DemandOrgIds { get; set; }
        public List<long> SupplyOrgIds { get; set; }
        public Dictionary<string, HashSet<string>> DemandFormIdBillTypeMaps { get; set; }
        public Dictionary<string, HashSet<string>> SupplyFormIdBillTypeMaps { get; set; }
        public List<Tuple<string, string, DynamicObject>> ComputeInfoSchemeDatas { get; set; }
    }

    /// <summary>
    /// Mrp数据解析选项
    /// </summary>
    [Serializable]
    public class MRPCalDataAnalysisOption
    {
        /// <summary>
        /// 供需明细表
        /// </summary>
        public string TM_PLN_MTRLDSDETAILDATA { get; set; }
        /// <summary>
        /// 供需汇总表
        /// </summary>
        public string TM_PLN_MTRLDSSUMMARYDATA { get; set; }
        /// <summary>
        /// 供需辅助属性明细表
        /// </summary>
        public string TM_PLN_MTRLDSAUXPROPDATA { get; set; }
        /// <summary>
        /// 物料计算汇总表
        /// </summary>
        public string TM_MRP_COMPUTEDATA { get; set; }
        /// <summary>
        /// 需求订单表
        /// </summary>
        public string TM_MRP_DEMANDDATA { get; set; }
        /// <summary>
        /// 需求订单_闭环隔离
        /// </summary>
        public string TM_MRP_DEMANDDATA_F { get; set; }
        /// <summary>
        /// 需求订单_弱闭环隔离
        /// </summary>
        public string TM_MRP_DEMANDDATA_W { get; set; }
        /// <summary>
        /// 需求订单来源表
        /// </summary>
        public string TM_MRP_DEMANDDATA_SRC { get; set; }
        /// <summary>
        /// 异常类型表
        /// </summary>
        public string TM_MRP_EXCEPTIONDATA { get; set; }
        /// <summary>
        /// 计划订单调整记录
        /// </summary>
        public string TM_PLN_EXPMSGADJUSTRECORD { get; set; }
        /// <summary>
        /// 物料计算明细表
        /// </summary>
        public string TM_MRP_MATERIALDATA { get; set; }
        /// <summary>
        /// 物料计算明细表_C
        /// </summary>
        public string TM_MRP_MATERIALDATA_C { get; set; }
        /// <summary>
        /// 关联关系主表
        /// </summary>
        public string TM_MRP_RESERVELINK { get; set; }
        /// <summary>
        /// 关联关系明细表
        /// </summary>
        public string TM_MRP_RESERVELINKENTRY { get; set; }
        /// <summary>
        /// 模拟投料关联关系主表
        /// </summary>
        public string TM_SIM_RESERVELINK { get; set; }
        /// <summary>
        /// 模拟投料关联关系明细表
        /// </summary>
        public string TM_SIM_RESERVELINKENTRY { get; set; }
        /// <summary>
        /// 供应明细表
        /// </summary>
        public string TM_MRP_SUPPLYDATA { get; set; }
        /// <summary>
        /// 关联冲销关系表
        /// </summary>
        public string TM_MRP_WRITEOFFRELATION { get; set; }
        /// <summary>
        /// 净需求计算记录表
        /// </summary>
        public string TM_MRP_NETADJUSTDATA { get; set; }
        /// <summary>
        /// 计算期间缺料需求跟踪表
        /// </summary>
        public string TM_PLN_MTRLSUBSUGRPT { get; set; }
        /// <summary>
        /// 计算单表
        /// </summary>
        public string TM_MRP_COMPUTEBILL { get; set; }
        /// <summary>
        /// 运算选项
        /// </summary>
        public string TM_PLN_MRPOPTION { get; set; }
        /// <summary>
        /// 计划期间
        /// </summary>
        public string TM_PLN_MRPPLANAREAOPTION { get; set; }
        /// <summary>
        /// 分布选项
        /// </summary>
        public string TM_PLN_MRPDSOPTION { get; set; }
        /// <summary>
        /// 分布选项明细信息
        /// </summary>
        public string TM_PLN_MRPDSOPTIONENTRY { get; set; }
        /// <summary>
        /// 需求选项
        /// </summary>
        public string TM_PLN_MRPDEMANDOPTION { get; set; }
        /// <summary>
        /// 供应选项
        /// </summary>
        public string TM_PLN_MRPSUPPLYOPTION { get; set; }
        /// <summary>
        /// 计算选项
        /// </summary>
        public string TM_PLN_MRPCALCOPTION { get; set; }
        /// <summary>
        /// 合并选项
        /// </summary>
        public string TM_PLN_MRPMERGEOPTION { get; set; }
        /// <summary>
        /// 下达选项
        /// </summary>
        public string TM_PLN_MRPRELEASEOPTION { get; set; }
        /// <summary>
        /// 参考库存选项
        /// </summary>
        public string TM_PLN_MRPSTOCKOPTION { get; set; }
        /// <summary>
        /// 其他选项
        /// </summary>
        public string TM_PLN_MRPOTHEROPTION { get; set; }
        /// <summary>
        /// MRP运算日志主表
        /// </summary>
        public string TM_PLN_MRPLOG { get; set; }
        /// <summary>
        /// MRP运算日志主表_L
        /// </summary>
        public string TM_PLN_MRPLOG_L { get; set; }
        /// <summary>
        /// MRP运算日志明细表
        /// </summary>
        public string TM_PLN_MRPLOGENTRY { get; set; }
        /// <summary>
        /// MRP运算日志明细表_L
        /// </summary>
        public string TM_PLN_MRPLOGENTRY_L { get; set; }

        /// <summary>
        /// Stays null until BuildTMTables runs. After that it maps each fixed table name to the
        /// value of the matching TM_ property.
        /// </summary>
        public Dictionary<string, string> TMTables { get; set; }

        /// <summary>
        /// 构建需遍历的临时表
        /// </summary>
        public void BuildTMTables()
        {
            // A new dictionary is created on each call. Calling again after changing a TM_
            // property therefore rebuilds the map with the new values, instead of failing on
            // duplicate keys in the old one.
            this.TMTables = new Dictionary<string, string>();
            // Each key is the matching property name without its M. For example, TM_MRP_SUPPLYDATA
            // is stored under T_MRP_SUPPLYDATA. An unset property adds a null value, which
            // Dictionary allows, and a new TM_ property appears in the map only if it gets its own
            // Add line here.
            this.TMTables.Add("T_PLN_MTRLDSDETAILDATA", this.TM_PLN_MTRLDSDETAILDATA);//供需明细表
            this.TMTables.Add("T_PLN_MTRLDSSUMMARYDATA", this.TM_PLN_MTRLDSSUMMARYDATA);//供需汇总表
            this.TMTables.Add("T_PLN_MTRLDSAUXPROPDATA", this.TM_PLN_MTRLDSAUXPROPDATA);//供需辅助属性明细表
            this.TMTables.Add("T_MRP_COMPUTEDATA", this.TM_MRP_COMPUTEDATA);//物料计算汇总表
            this.TMTables.Add("T_MRP_DEMANDDATA", this.TM_MRP_DEMANDDATA);//需求订单表
            this.TMTables.Add("T_MRP_DEMANDDATA_F", this.TM_MRP_DEMANDDATA_F);//需求订单_闭环隔离
            this.TMTables.Add("T_MRP_DEMANDDATA_W", this.TM_MRP_DEMANDDATA_W);//需求订单_弱闭环隔离
            this.TMTables.Add("T_MRP_DEMANDDATA_SRC", this.TM_MRP_DEMANDDATA_SRC);//需求订单来源表
            this.TMTables.Add("T_MRP_EXCEPTIONDATA", this.TM_MRP_EXCEPTIONDATA);//异常类型表
            this.TMTables.Add("T_PLN_EXPMSGADJUSTRECORD", this.TM_PLN_EXPMSGADJUSTRECORD);//计划订单调整记录
            this.TMTables.Add("T_MRP_MATERIALDATA", this.TM_MRP_MATERIALDATA);//物料计算明细表
            this.TMTables.Add("T_MRP_MATERIALDATA_C", this.TM_MRP_MATERIALDATA_C);//物料计算明细表_C
            this.TMTables.Add("T_MRP_RESERVELINK", this.TM_MRP_RESERVELINK);//关联关系主表
            this.TMTables.Add("T_MRP_RESERVELINKENTRY", this.TM_MRP_RESERVELINKENTRY);//关联关系明细表
            this.TMTables.Add("T_SIM_RESERVELINK", this.TM_SIM_RESERVELINK);//模拟投料关联关系主表
            this.TMTables.Add("T_SIM_RESERVELINKENTRY", this.TM_SIM_RESERVELINKENTRY);//模拟投料关联关系明细表
            this.TMTables.Add("T_MRP_SUPPLYDATA", this.TM_MRP_SUPPLYDATA);//供应明细表
            this.TMTables.Add("T_MRP_WRITEOFFRELATION", this.TM_MRP_WRITEOFFRELATION);//关联冲销关系表
            this.TMTables.Add("T_MRP_NETADJUSTDATA", this.TM_MRP_NETADJUSTDATA);//净需求计算记录表
            this.TMTables.Add("T_PLN_MTRLSUBSUGRPT", this.TM_PLN_MTRLSUBSUGRPT);//计算期间缺料需求跟踪表
            this.TMTables.Add("T_MRP_COMPUTEBILL", this.TM_MRP_COMPUTEBILL);//计算单表
            this.TMTables.Add("T_PLN_MRPOPTION", this.TM_PLN_MRPOPTION);//运算选项
            this.TMTables.Add("T_PLN_MRPPLANAREAOPTION", this.TM_PLN_MRPPLANAREAOPTION);//计划期间
            this.TMTables.Add("T_PLN_MRPDSOPTION", this.TM_PLN_MRPDSOPTION);//分布选项
            this.TMTables.Add("T_PLN_MRPDSOPTIONENTRY", this.TM_PLN_MRPDSOPTIONENTRY);//分布选项明细信息
            this.TMTables.Add("T_PLN_MRPDEMANDOPTION", this.TM_PLN_MRPDEMANDOPTION);//需求选项
            this.TMTables.Add("T_PLN_MRPSUPPLYOPTION", this.TM_PLN_MRPSUPPLYOPTION);//供应选项
            this.TMTables.Add("T_PLN_MRPCALCOPTION", this.TM_PLN_MRPCALCOPTION);//计算选项
            this.TMTables.Add("T_PLN_MRPMERGEOPTION", this.TM_PLN_MRPMERGEOPTION);//合并选项
            this.TMTables.Add("T_PLN_MRPRELEASEOPTION", this.TM_PLN_MRPRELEASEOPTION);//下达选项
            this.TMTables.Add("T_PLN_MRPSTOCKOPTION", this.TM_PLN_MRPSTOCKOPTION);//参考库存选项
            this.TMTables.Add("T_PLN_MRPOTHEROPTION", this.TM_PLN_MRPOTHEROPTION);//其他选项
            this.TMTables.Add("T_PLN_MRPLOG", this.TM_PLN_MRPLOG);//MRP运算日志主表
            this.TMTables.Add("T_PLN_MRPLOG_L", this.TM_PLN_MRPLOG_L);//MRP运算日志主表_L
            this.TMTables.Add("T_PLN_MRPLOGENTRY", this.TM_PLN_MRPLOGENTRY);//MRP运算日志明细表
            this.TMTables.Add("T_PLN_MRPLOGENTRY_L", this.TM_PLN_MRPLOGENTRY_L);//MRP运算日志明细表_L

        }
    }

    /// <summary>
    /// 物料需求信息查询
    /// </summary>
    [Serializable]
    public class MRPOrderDSQueryOption
    {
        /// <summary>
        /// SelOrderEntrys starts as an empty list, so callers can add entries straight away.
        /// </summary>
        public MRPOrderDSQueryOption()
        {
            SelOrderEntrys = new List<DynamicObject>();
        }
        /// <summary>
        /// 明细展开列信息
        /// </summary>
        public List<DynamicObject> SelOrderEntrys { get; set; }
    }

    /// <summary>
    /// 物料需求计划表报表的查询条件
    /// </summary>
    [Serializable]
    public class MRPPeriodPlanOption
    {
        /// <summary>
        /// KeyValuePair is a struct, so new KeyValuePair&lt;string, string&gt;() gives a pair whose
        /// Key and Value are both null. The remaining collections start empty.
        /// </summary>
        public MRPPeriodPlanOption()
        {
            OrgIds = new List<long>();
            ComputeIdNo = new KeyValuePair<string, string>();
            MaterialGroupIds = new List<long>();
            MtrlMastIds = new Dictionary<long, long>();
            ErpClsIds = new List<string>();
            PlanStrategys = new List<string>();
            MtoNos = new List<string>();
            PLNTimeZoneSettings = new List<PLN.DynamicReport.PLNTimeZoneSetting>();
        }
        public List<long> OrgIds { get; set; }
        /// <summary>
        /// KeyValuePair cannot be changed in place, so updating the id or number means assigning a
        /// whole new pair to this property.
        /// </summary>
        public KeyValuePair<string, string> ComputeIdNo { get; set; }

        public string BeginMaterialNumber { get; set; }
        public string EndMaterialNumber { get; set; }
        public List<long> MaterialGroupIds { get; set; }
        public Dictionary<long, long> MtrlMastIds { get; set; }
        public List<string> ErpClsIds { get; set; }
        public List<string> PlanStrategys { get; set; }

        /// <summary>
        /// The constructor does not set this string or the two material numbers above, so they stay
        /// null until assigned.
        /// </summary>
        public string SupplyDateRule { get; set; }
        public List<string> MtoNos { get; set; }
        /// <summary>
        /// None of these flags, nor LoadExpMsg below, is set by the constructor, so each starts
        /// false.
        /// </summary>
        public bool DisEmptyMtoNo { get; set; }
        public bool ShowNoDSMtrl { get; set; }
        public bool OnlyDisSumRow { get; set; }
        public bool IsExpandMtrl { get; set; }
        /// <summary>
        /// 是否显示所有行的物料信息
        /// </summary>
        public bool AllRowDisMtrlInfo { get; set; }
        /// <summary>
        /// 是否显示业务单位数量
        /// </summary>
        public bool DisBusUnitQty { get; set; }

        public bool LoadExpMsg { get; set; }
        /// <summary>
        /// The unqualified PLN.DynamicReport resolves through the enclosing IxbeNo.Core.MFG
        /// namespace, so the element type is IxbeNo.Core.MFG.PLN.DynamicReport.PLNTimeZoneSetting.
        /// </summary>
        public List<PLN.DynamicReport.PLNTimeZoneSetting> PLNTimeZoneSettings { get; set; }
    }


    /// <summary>
    /// 关联冲销页面的过滤项
    /// </summary>
    public class WriteOffFilterOption
    {
        /// <summary>
        /// 需求关联订单行IDS
        /// </summary>
        public List<long> FoEntryids { get; set; }
        /// <summary>
        /// 预留关联订单行IDS
        /// </summary>
        public List<long> SoEntryids { get; set; }
        /// <summary>
        /// 客户IDs
        /// </summary>
        public List<long> CustomerIds { get; set; }
    }
}
