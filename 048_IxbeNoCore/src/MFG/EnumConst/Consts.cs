/*
 * Gathers constants shared across the manufacturing code: display colours, field and entity keys,
 * option flag names, business type codes, table names and aliases, error codes, and
 * assembly-qualified type names of default MRP and reserve plug-ins and policies. Nested classes
 * group the values by area, so callers write paths such as
 * Consts.WorkCalendarBill.FIELDKEY_FUSEORGID. ERROR_TITLE is the only member with behaviour: it
 * looks up localized text on each read. A const value is copied into calling assemblies at compile
 * time, while a static readonly string is read at run time, so changing a const means rebuilding
 * its callers.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;

namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// 公共常量类。
    /// </summary>

    public class Consts
    {
        /// <summary>
        /// [高亮行、联副单主界面行]背景色
        /// </summary>
        public const string COLOR_HIGHTLIGHTROW = "#CCCCCC";

        /// <summary>
        /// [超链接文本行]字体颜色
        /// </summary>
        public const string COLOR_HyperLink = "#0000FF";

        /// <summary>
        /// 单据头标识
        /// </summary>
        public const string FKEY_BILLHEAD = "FBillHead";

        /// <summary>
        /// 标记关键字：是否后台事务
        /// </summary>
        public const string IsTransStateByBackstage = "IsTransStateByBackstage";

        /// <summary>
        /// 是否强制不开启事物
        /// </summary>
        public const string ForceNoTransaction = "ForceNoTransaction";

        /// <summary>
        /// 公共库存状态：可用
        /// </summary>
        public const string STOCKSTATUSNUMBER_USABLE = "KCZT01_SYS";

        /// <summary>
        /// 生效日期字段标识
        /// </summary>
        public const string FIELDKEY_EFFECTDATE = "FEffectDate";

        /// <summary>
        /// 失效日期字段标识
        /// </summary>
        public const string FIELDKEY_EXPIREDATE = "FExpireDate";

        /// <summary>
        /// 是否显示核销数量
        /// </summary>
        public const string ISSHOWWRITEOFFQTY = "IsShowWriteOffQty";

        /// <summary>
        /// Because this is a property rather than a const, the resource lookup runs anew on every
        /// read instead of once when the type loads.
        /// </summary>
        public static string ERROR_TITLE { get { return ResManager.LoadKDString("数据校验不通过！", "002405030002989", SubSystemType.MFG, new object[0]); } }

        /// <summary>
        /// Each code is a single letter from A to H. If two business types shared a letter, a code
        /// could no longer be mapped back to one type.
        /// </summary>
        public class CONST_REM_BizType
        {
            public const string IndReqPlanGen = "A";     //生成物料需求计划方案
            public const string MixFlowPlanGen = "B";     //生成混流排序计划
            public const string MixFlowPlanReset = "C";     //重置混流排序计划
            public const string FeedMtrlPlanGen = "D";     //生成投料（补料）计划
            public const string ProductLineCharge = "E";     //生试欠工
            public const string MainLineDayPlanGen = "F";     //生成主线日计划
            public const string SubLineDayPlanGen = "G";     //生成分线日计划
            public const string ProductLineUnCharge = "H";     //未来投产计划
        }




        /// <summary>
        /// Unlike the string codes elsewhere, this holds a numeric id as a long const, so its value
        /// is compiled into every caller.
        /// </summary>
        public class CONST_REM_DefaultCalcModelId
        {
            public const long MainLineDayPlan = 10004;//主线日计划测算的默认测算模型（用于生产日历计算时的加工日历的循环生成）
        }

        public class BomExpandConsts
        {
            /// <summary>
            /// The two short aliases must stay distinct from each other so that the source and
            /// result tables can be told apart wherever both are referenced.
            /// </summary>
            public class TableAliasConsts
            {
                /// <summary>
                /// 查询原始数据临时表的表名
                /// </summary>
                public const string SourceTableAlias = "u1";
                /// <summary>
                /// 查询展开结果临时表的表名
                /// </summary>
                public const string ResultTableAlias = "v1";
            }

            /// <summary>
            /// The error codes are plain words, so any check on them is an ordinary string
            /// comparison against these exact values.
            /// </summary>
            public class ErrorCodeConst
            {
                /// <summary>
                /// 消耗系数中分子为0
                /// </summary>
                public const string ECC_InvalidNumerator = "InvalidNumerator";
                /// <summary>
                /// 消耗系数中分母为0
                /// </summary>
                public const string ECC_InvalidDenominator = "InvalidDenominator";
                /// <summary>
                /// 使用组织下没有工作日历
                /// </summary>
                public const string ECC_InvalidWorkCalendar = "InvalidWorkCalendar";
            }
        }

        /// <summary>
        /// 工作日历常量
        /// </summary>
        public class WorkCalendarBill
        {

            /// <summary>
            /// 分录集合
            /// </summary>
            public const string FIELDKEY_ENTRY_CALDATA = "FEntity";  //单据体标识

            /// <summary>
            /// Form field keys carry the F prefix. The ORM_ constants below hold the matching
            /// property names without it, for example FCalUserId here and CalUserId at
            /// ORM_CALUSERID.
            /// </summary>
            public const string FIELDKEY_FCALUSERID = "FCalUserId";

            public const string FIELDKEY_FCALUSERTYPE = "FCalUserType";

            public const string FIELDKEY_FUSEORGID = "FUseOrgId";

            public const string FIELDKEY_FCREATEORGID = "FCreateOrgId";

            /// <summary>
            /// The form key is FStdCalId, while the ORM side only defines the suffixed name
            /// StdCalId_Id.
            /// </summary>
            public const string FIELDKEY_ENTRY_STDCALID = "FStdCalId";  //标准日历

            public const string FIELDKEY_ENTRY_ISWORKTIME = "FIsWorkTime"; //是否上班

            public const string FIELDKEY_ENTRY_RESQTY = "FResQty";    //资源容量

            public const string FIELDKEY_ENTRY_SHIFTID = "FShiftId";    //班次

            /// <summary>
            /// Differs from FIELDKEY_ENTRY_SHIFTID only in letter case, so a case-sensitive
            /// comparison treats the two as different keys.
            /// </summary>
            public const string FIELDKEY_ENTRY_SHIFTIDUPPER = "FSHIFTID";    //班次

            public const string FIELDKEY_ENTRY_DAY = "FDay";       //日历时间

            /// <summary>
            /// Keeps the capital ID of FUnitID, and the ORM names UnitID and UnitID_Id follow the
            /// same casing.
            /// </summary>
            public const string FIELDKEY_ENTRY_UNITID = "FUnitID";       //单位

            public const string FIELDKEY_ENTRY_QUOTADAILYOUTPUT = "FQuotaDailyOutput";       //定额日产量

            public const string FIELDKEY_ENTRY_ACTUALDAILYOUTPUT = "FActualDailyOutput";       //实际日产量

            /// 
            /// ORM
            /// 
            public const string ORM_NUMBER = "Number";
            /// <summary>
            /// Pairs such as CalUserId and CalUserId_Id name two properties of one field, the
            /// second carrying the _Id suffix. The same pattern repeats for ShiftId, StdCalId and
            /// UnitID.
            /// </summary>
            public const string ORM_CALUSERID = "CalUserId";
            public const string ORM_CALUSERID_ID = "CalUserId_Id";
            public const string ORM_CALUSERTYPE = "CalUserType";
            public const string ORM_ENTITY_RESQTY = "ResQty";
            public const string ORM_ENTITY_SEQ = "Seq";
            public const string ORM_ENTITY_DAY = "Day";
            public const string ORM_ENTITY_ISWORKTIME = "IsWorkTime";
            public const string ORM_ENTITY_SHIFTID = "ShiftId";
            /// <summary>
            /// The ORM entry name here is WorkCalData, while the form entry key is FEntity, so the
            /// two names differ for the same grouping.
            /// </summary>
            public const string ORM_ENTITY_CALDIFFDATA = "WorkCalData";
            public const string ORM_ENTITY_SHIFTID_ID = "ShiftId_Id";
            public const string ORM_ENTITY_ISCUSTOM = "IsCustom";
            public const string ORM_ENTITY_STDCALID_ID = "StdCalId_Id";
            public const string ORM_ENTRY_UNITID = "UnitID";
            public const string ORM_ENTRY_UNITID_ID = "UnitID_Id";
            public const string ORM_ENTITY_QUOTADAILYOUTPUT = "QuotaDailyOutput";
            public const string ORM_ENTITY_ACTUALDAILYOUTPUT = "ActualDailyOutput";
            /// <summary>
            /// These are toolbar button keys, a separate set from the field and property names
            /// above.
            /// </summary>
            public const string BARKEY_VIEW = "btn_view";
            public const string BARKEY_MODIFY = "btn_modify";
            public const string BARKEY_SAVE = "btn_save";
        }

        public class BomBill
        {
            /// <summary>
            /// Table names are plain text; renaming one changes every query that is built from the
            /// constant.
            /// </summary>
            public const string T_ENG_BOM = "T_ENG_BOM";                              //BOM表
            public const string T_ENG_BOMCHILD = "T_ENG_BOMCHILD";                    //BOM子项表
            public const string T_ENG_BOMCHILD_L = "T_ENG_BOMCHILD_L";                //BOM子项多语言表
        }

        /// <summary>
        /// 物料需求计划常量
        /// </summary>
        public class PLN_MrpModel
        {
            /// 
            /// 默认插件
            /// 
            public const string MRP_DEFAULTPLUGIN_MRPCOMPUTE = "IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.DefaultMrpComputeServicePlugIn,IxbeNo.MFG.PLN.App.MrpModel";      //默认插件：MRP计算引擎计算插件
            /// <summary>
            /// Each plug-in and policy value is an assembly-qualified type name: the full class
            /// name, a comma, then the assembly name. The text must match both the class namespace
            /// and the assembly name exactly for the type to resolve.
            /// </summary>
            public const string MRP_DEFAULTPLUGIN_BOMEXPAND = "IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.DefaultMrpBomExpandServicePlugIn,IxbeNo.MFG.PLN.App.MrpModel";  //默认插件：MRP计算引擎BOM展开插件

            /// 
            /// 变量型常量
            /// 
            public const int MAX_DEMANDFPRIORITY = 99;                         //最大需求优先级

            /// 
            /// //默认测算方案包
            /// 
            public static readonly string CST_Default_IndDemandPolicy_SO = "IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.DemandInd.SOIndDataPolicy,IxbeNo.MFG.PLN.App.MrpModel";       //默认的销售订单的独立需求策略包
            /// <summary>
            /// The policy names are static readonly rather than const, so callers read the current
            /// value at run time instead of a copy fixed when they were compiled.
            /// </summary>
            public static readonly string CST_Default_IndDemandPolicy_FO = "IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.DemandInd.FOIndDataPolicy,IxbeNo.MFG.PLN.App.MrpModel";       //默认的预测单的独立需求策略包

            /// 
            /// //默认需求策略包
            /// 
            public static readonly string CST_Default_DemandPolicy_SO = "IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand.SODataPolicy,IxbeNo.MFG.PLN.App.MrpModel";              //默认的销售订单的需求策略包
            public static readonly string CST_Default_DemandPolicy_FO = "IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand.FODataPolicy,IxbeNo.MFG.PLN.App.MrpModel";              //默认的预测单的需求策略包
            public static readonly string CST_Default_DemandPolicy_MO = "IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand.MODataPolicy,IxbeNo.MFG.PLN.App.MrpModel";              //默认的生产任务单的需求策略包
            public static readonly string CST_Default_DemandPolicy_PPBOM = "IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand.PPBOMDataPolicy,IxbeNo.MFG.PLN.App.MrpModel";      //默认的生产订单备料的需求策略包
            public static readonly string CST_Default_DemandPolicy_TD = "IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand.TDDataPolicy,IxbeNo.MFG.PLN.App.MrpModel";              //默认的发货通知的需求策略包
            public static readonly string CST_Default_DemandPolicy_TO = "IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand.TODataPolicy,IxbeNo.MFG.PLN.App.MrpModel";              //默认的转储单的需求策略包
            public static readonly string CST_Default_DemandPolicy_PrdRM = "IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand.PrdRMDataPolicy,IxbeNo.MFG.PLN.App.MrpModel";        //默认的生产领料单生产任务的需求策略包
            public static readonly string CST_Default_DemandPolicy_PrdFM = "IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand.PrdFMDataPolicy,IxbeNo.MFG.PLN.App.MrpModel";        //默认的生产任务单退料单
            public static readonly string CST_Default_DemandPolicy_PLBOM = "IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand.PLBOMDataPolicy,IxbeNo.MFG.PLN.App.MrpModel";      //默认的计划订单的子项需求策略包
            public static readonly string CST_Default_DemandPolicy_OOS = "IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand.OOSDataPolicy,IxbeNo.MFG.PLN.App.MrpModel";              //默认的委外加工单

            /// 
            /// //默认供应策略包
            /// 
            public static readonly string CST_Default_SupplyPolicy_MO = "IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply.MODataPolicy,IxbeNo.MFG.PLN.App.MrpModel";              //默认的生产任务单的供应策略包
            /// <summary>
            /// Short class names repeat across namespaces, as with Demand.MODataPolicy and
            /// Supply.MODataPolicy, so only the namespace part tells these policies apart.
            /// </summary>
            public static readonly string CST_Default_SupplyPolicy_PPBOM = "IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply.PPBOMDataPolicy,IxbeNo.MFG.PLN.App.MrpModel";      //默认的生产订单备料的供应策略包
            public static readonly string CST_Default_SupplyPolicy_PR = "IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply.PRDataPolicy,IxbeNo.MFG.PLN.App.MrpModel";              //默认的请购单的供应策略包
            public static readonly string CST_Default_SupplyPolicy_PO = "IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply.PODataPolicy,IxbeNo.MFG.PLN.App.MrpModel";              //默认的采购单的供应策略包
            public static readonly string CST_Default_SupplyPolicy_PL = "IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply.PLDataPolicy,IxbeNo.MFG.PLN.App.MrpModel";              //默认的计划订单的供应策略包
            public static readonly string CST_Default_SupplyPolicy_PLBOM = "IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply.PLBOMDataPolicy,IxbeNo.MFG.PLN.App.MrpModel";      //默认的计划订单的子项的供应策略包
            public static readonly string CST_Default_SupplyPolicy_TD = "IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply.TDDataPolicy,IxbeNo.MFG.PLN.App.MrpModel";              //默认的发货通知的供应策略包
            public static readonly string CST_Default_SupplyPolicy_TI = "IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply.TIDataPolicy,IxbeNo.MFG.PLN.App.MrpModel";              //默认的到货通知的供应策略包
            public static readonly string CST_Default_SupplyPolicy_OIS = "IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply.OISDataPolicy,IxbeNo.MFG.PLN.App.MrpModel";              //默认的委外入库的供应策略包
            public static readonly string CST_Default_SupplyPolicy_INV = "IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply.InvDataPolicy,IxbeNo.MFG.PLN.App.MrpModel";              //默认的实物库的供应策略包

            /// 
            /// //默认链接策略包
            /// 
            public static readonly string CST_Default_LinkFreeDataPolicy = "IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.ReserveLink.ReserveLinkDataPolicy,IxbeNo.MFG.PLN.App.MrpModel";//默认的链接分配数据交互策略包

            /// 
            /// //默认调度策略包
            /// 
            public static readonly string CST_Default_DataRuleMatchPolicy = "IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp.NetCalcSubLogic.Policy.DefaultDataRuleMatchPolicy,IxbeNo.MFG.PLN.App.MrpModel";      //默认的数据匹配规则
        }

        /// <summary>
        /// 运算过程-数据联查
        /// </summary>
        public class PLN_MrpBillLink
        {
            /// <summary>
            /// 联查-计划订单-订单子项
            /// </summary>
            public const string MRP_LINK_PLN_MRPCALCBILL_MTL_B = "PLN_MRPCALCBILL_MTL_B";//相对联查 计划订单  订单子项界面
            /// <summary>
            /// Each link key's text equals its own constant name minus the MRP_LINK_ prefix, which
            /// keeps the name and the value in step.
            /// </summary>
            public const string MRP_LINK_PLN_MRPCALCBILL_SO_D = "PLN_MRPCALCBILL_SO_D";//相对联查  计划订单 销售订单界面
            public const string MRP_LINK_PLN_MRPCALCBILL_PR_S = "PLN_MRPCALCBILL_PR_S";//相对联查  计划订单 请购单界面
            public const string MRP_LINK_PLN_MRPCALCBILL_INV_S = "PLN_MRPCALCBILL_INV_S";//相对联查  计划订单 即时库存界面
            public const string MRP_LINK_PLN_MRPCALCBILL_PO_S = "PLN_MRPCALCBILL_PO_S";//相对联查  计划订单 采购订单界面
        }

        /// <summary>
        /// 链接资源、数据引擎排序字段
        /// </summary>
        public class PLN_ReserveLinkSortSting
        {
            /// <summary>
            /// 需求方向前推-排序优先级-默认
            /// </summary>
            public const string PLN_LINK_DEMANDFORWARD = "Priority DESC,DemandDate ASC,SrcFomIdPriority DESC";
            /// <summary>
            /// 需求方向后推-排序优先级-默认
            /// </summary>
            public const string PLN_LINK_DEMANDBACKWARD = "Priority ASC,DemandDate DESC,SrcFomIdPriority ASC";
            /// <summary>
            /// 供应方向前推-排序优先级-默认
            /// </summary>
            public const string PLN_LINK_SUPPLYFORWARD = "SupplyPriority DESC,ConsumPriority ASC,SupplyDate ASC";
            /// <summary>
            /// 供应方法后推-排序优先级-默认
            /// </summary>
            public const string PLN_LINK_SUPPLYBACKWARD = "SupplyPriority ASC,ConsumPriority DESC,SupplyDate DESC";
        }

        /// <summary>
        /// Mixes several kinds of value: a plug-in key name, assembly-qualified plug-in type names
        /// in the Core assembly, a queue table name and option parameter names.
        /// </summary>
        public class PLN_ReserveModel
        {
            /// <summary>
            /// 联动插件
            /// 单据数据转变引擎的插件
            /// </summary>
            public const string PLN_BILLDATAINCONVERT = "BillChangeDataInReserveConvert";
            public const string CST_PLUGIN_UPDATESALORDERLOCKFLAGPLUGIN = "IxbeNo.MFG.PLN.App.Core.ReservePlugIn.UpdateSalOrderLockFlagPlugIn,IxbeNo.MFG.PLN.App.Core";//更新销售订单锁定标记插件
            public const string CST_PLUGIN_FeedMtrlOutStockReservePlugIn = "IxbeNo.MFG.PLN.App.Core.ReservePlugIn.FeedMtrlOutStockReservePlugIn,IxbeNo.MFG.PLN.App.Core";//联动产生产领料物料选择品的插件
            public const string CST_PLUGIN_CleanMrpExceptionByReserveChange = "IxbeNo.MFG.PLN.App.Core.ReservePlugIn.CleanMrpExceptionByReserveChange,IxbeNo.MFG.PLN.App.Core";//联动清除mrp异常的插件 
            /// <summary>
            /// The constant name says UPDATEINVDATAPLUGIN, but the type it names is
            /// GenInvQueryUpQtyData; the string value, not the constant name, decides which class
            /// is loaded.
            /// </summary>
            public const string CST_PLUGIN_UPDATEINVDATAPLUGIN = "IxbeNo.MFG.PLN.App.Core.ReservePlugIn.GenInvQueryUpQtyData,IxbeNo.MFG.PLN.App.Core";//联动预分配订单预留实现的插件


            /// <summary>
            /// 表名
            /// </summary>
            public const string CST_TABLE_PLN_RESERVETASKQUEUE = "T_PLN_RESERVETASKQUEUE"; // 预分配任务队列表

            /// <summary>
            /// 运算方案配置参数项
            /// </summary>
            public const string CST_PARAM_IsKeepManualReserve = "IsKeepManualReserve";     //是否保留手工链接
            /// <summary>
            /// Each option key's text equals its constant name minus the CST_PARAM_ or CST_RESERVE_
            /// prefix.
            /// </summary>
            public const string CST_PARAM_IsReleaseWeekLinkOnly = "IsReleaseWeekLinkOnly";   //周覆盖运算是否全部释放链接


            public const string CST_RESERVE_IsConvertFromSplit = "IsConvertFromSplit";//特殊处理预留是否使用拆分后的完整数据

            public const string CST_PARAM_IsReleaseWeekSupply = "IsReleaseWeekSupply";   //周覆盖运算是否全部释放供应

        }

        /// <summary>
        /// 计划订单数据来源
        /// </summary>
        public class PLN_PlanOrderDataSource
        {
            /// <summary>
            /// The source codes are digit strings, not numbers, so comparisons must use "1" rather
            /// than 1.
            /// </summary>
            public const string KdCreateByOperation = "1";  // 运算产生
            public const string KdCreateByManual = "2";     // 手工新增
            public const string KdCreateBySplit = "3";  // 拆分产生 
            public const string KdCreateByMerge = "4";  // 合并单据产生
        }

    }
}
