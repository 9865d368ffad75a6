/*
 * Groups string identifiers used across the manufacturing modules, mostly form IDs, into nested
 * static classes by subsystem, so callers write MFGFormIdConst.SubSys_ENG.BomBill and similar.
 * Every member is a const string, which the compiler copies into each calling assembly, so a
 * changed value takes effect there only after that assembly is rebuilt. Some names repeat across
 * subsystems with different values: PPBOMBill is PRD_PPBOM in SubSys_PRD but SUB_PPBOM in
 * SubSys_SUB, so the enclosing class decides which form is meant. A few values appear under two
 * names.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;

namespace IxbeNo.Core.MFG
{
    /// <summary>
    /// 生产系统公共常量
    /// </summary>
    public class MFGFormIdConst
    {
        /// <summary>
        /// Unlike the sibling classes, these values are not all form IDs. Their doc comments
        /// describe a session entry, business-engine states and a returned-data slot, and
        /// CacheMetadata names an ORM option. A key only works if the code that stores an entry and
        /// the code that reads it use the same text, and sharing this constant gives them that.
        /// </summary>
        public static class OtherConst
        {
            /// <summary>
            /// Session里存储用its传过来的参数
            /// </summary>
            public const string FormParamSessionKey = "FormInputParam";
            /// <summary>
            /// Value CacheMetadata. As a const it is fixed at compile time in every caller, so
            /// renaming the option means rebuilding every assembly that uses it.
            /// </summary>
            public const string OrmOption_CacheMetadata = "CacheMetadata";
            /// <summary>
            /// 业务引擎中用到的状态Key
            /// </summary>
            public const string BizEngine_InitialBizStateKey = "InitialBusinessState";
            /// <summary>
            /// Paired with BizEngine_InitialBizStateKey. The two values differ, so the initial and
            /// the finishing states sit under separate keys.
            /// </summary>
            public const string BizEngine_FinishBizStateKey = "FinishBusinessState";
            /// <summary>
            /// 及时模式下，弹出表单后用于保存表单关闭后返回的数据
            /// </summary>
            public const string FormReturnDataSessionKey = "returnData";
            /// <summary>
            /// BomId单头子体是否要拆分单据的调用方
            /// </summary>
            public const string BomExpandSourceCallerKey = "_BomExpandSourceCallerKey_";

            /// <summary>
            /// 基础资料属性界属性参数
            /// </summary>
            public const string BaseDataPropertyShow = "MFG_BaseDataPropertyShow";

            /// <summary>
            /// TreeByEntry and MFG_COMMONPARAMSET have the MFG_ prefix, as BaseDataPropertyShow
            /// does. For MFG_COMMONPARAMSET the constant name and the value are the same text.
            /// </summary>
            public const string TreeByEntry = "MFG_TreeByEntry";

            public const string MFG_COMMONPARAMSET = "MFG_COMMONPARAMSET";
        }

        /// <summary>
        /// Base-data identifiers shared by the manufacturing modules. The value prefixes do not
        /// follow the class name: ORG_, BD_, MFG_, CB_ and BOS_ all occur, so the nested class a
        /// form sits in says nothing certain about its prefix.
        /// </summary>
        public static class SubSys_BD
        {
            #region 【核心公共】基础资料

            /// <summary>
            /// OrganizationBill and OrgBizRelationBill are the only ORG_ entries. The rest of this
            /// region mostly uses BD_, with MFG_ for the element-selector and field-link forms.
            /// </summary>
            public const string OrganizationBill = "ORG_Organizations"; /// 组织结构
            public const string OrgBizRelationBill = "ORG_BizRelation"; // 组织间关系参数
            public const string DepartmentBill = "BD_Department"; ///部门
            public const string OwnerOrgBill = "BD_OwnerOrg";
            public const string KeeperOrgBill = "BD_KeeperOrg";
            public const string CustomerBill = "BD_Customer"; //客户
            public const string SupplierBill = "BD_Supplier"; ///供应商
            public const string MaterialBill = "BD_MATERIAL"; ///物料
            public const string StockBill = "BD_STOCK"; ///仓库
            public const string StockStatusBill = "BD_StockStatus";///库存状态
            public const string SafeStockBill = "BD_SAFESTOCKBILL";
            public const string FormElementSelectBill = "MFG_ELEMENTSELECTOR";
            public const string FieldLinkBill = "MFG_BILLFIELDLINK"; ///字段关联
            public const string BD_FLEXAUXPROPERTY = "BD_FLEXAUXPROPERTY"; ///辅助属性主档
            public const string BD_FLEXSITEMDETAILV = "BD_FLEXSITEMDETAILV";
            public const string BD_UNIT = "BD_UNIT"; // 单位
            /// <summary>
            /// The constant name reads PUTINQTY while the value reads PUTINTO. Any code that
            /// compares against this form's ID must use the value exactly as written.
            /// </summary>
            public const string CB_PUTINQTYCOLLECTION = "CB_PUTINTOCOLLECTION"; // 投入汇总表
            public const string BOS_SCHEDULETYPE = "BOS_SCHEDULETYPE"; //计划时区
            public const string BD_Currency = "BD_Currency"; //币别
            public const string BD_RateType = "BD_RateType"; //汇率类型
            #endregion

            /// <summary>
            /// Kept outside the region above; its name and its value are the same text.
            /// </summary>
            public const string MFG_PLNScheduleParam = "MFG_PLNScheduleParam";
        }

        #region 子系统ID，以【子系统编码】为key

        /// <summary>
        /// Engineering-data identifiers. Every value starts with ENG_ except ENGSysParameter, whose
        /// value is MFG_EngParameter, so a filter on the ENG_ prefix would skip the engineering
        /// parameter form.
        /// </summary>
        public static class SubSys_ENG
        {

            #region 【ENG】工程数据上的基础资料
            //以SubSys开头,ENG为ModelCodes
            public const string WorkCalTemplateBill = "ENG_WorkCalTemplate"; //工作日历模板-表单Id
            /// <summary>
            /// The name says Template while the value says WorkCalRule; the string that reaches
            /// callers is the value.
            /// </summary>
            public const string WorkCalTemplateBill_CreateCalendar = "ENG_WorkCalRule_CreateCalendar";
            public const string WorkCalBill = "ENG_WorkCal"; //工作日历-表单Id
            public const string CustomWorkCalBill = "ENG_WorkCalCustom"; //自定义工作日历

            #endregion


            /// <summary>
            /// BOM正查
            /// </summary>
            public const string BomQueryForwardFilter = "ENG_BomQueryForward_Filter";
            /// <summary>
            /// The bill's value ends in 2 while its filter is ENG_BomQueryForward_Filter, so here
            /// the filter ID is not the bill ID plus _Filter. BomQueryIntegrationFilter below is
            /// exactly its bill ID plus _Filter, so filter IDs cannot be derived by one rule and
            /// must be taken from these constants.
            /// </summary>
            public const string BomQueryForwardBill = "ENG_BomQueryForward2";

            /// <summary>
            /// 产品结构单
            /// </summary>
            public const string ProductStructureBill = "ENG_PRODUCTSTRUCTURE";

            /// <summary>
            /// BOM反查
            /// </summary>
            public const string BomQueryBackwardFilter = "ENG_BomQueryBackward_Filter";

            /// <summary>
            /// BOM综合查询
            /// </summary>
            public const string BomQueryIntegrationBill = "ENG_BomQueryIntegration";
            /// <summary>
            /// Value is BomQueryIntegrationBill's value with _Filter appended.
            /// </summary>
            public const string BomQueryIntegrationFilter = "ENG_BomQueryIntegration_Filter";


            /// <summary>
            /// BOM单
            /// </summary>
            public const string BomBill = "ENG_BOM";
            /// <summary>
            /// For the tree and config forms, the parameter form is the form's value plus PARAM
            /// (ENG_BOMTREE gives ENG_BOMTREEPARAM, ENG_BOMCONFIG gives ENG_BOMCONFIGPARAM). The
            /// BOM bill's parameter form is ENG_BOM_BILLPARAM, though, so parameter IDs must be
            /// read from these constants rather than built by concatenation.
            /// </summary>
            public const string BomTree = "ENG_BOMTREE";
            public const string BomTreeParamter = "ENG_BOMTREEPARAM";
            public const string BomConfig = "ENG_BOMCONFIG";
            public const string BomConfigParamter = "ENG_BOMCONFIGPARAM";
            public const string BomBillParamter = "ENG_BOM_BILLPARAM";
            /// <summary>
            /// 操作控制码管理
            /// </summary>
            public const string OptCtrlCode = "ENG_OptCtrlCode";

            //资源
            public const string ResourceBill = "ENG_Resource";

            //工作中心基础资料
            public const string WorkCenterBaseBill = "ENG_WorkCenterBase";

            //工作中心
            public const string WorkCenterBill = "ENG_WorkCenter";

            //生产线基础信息
            public const string ProductLineBaseBill = "ENG_ProductLineBase";

            //生产线：业务单据引用的F8
            public const string ProductLineF8 = "ENG_ProductLineF8";

            //流水生产线
            public const string FlowProductLine = "ENG_FlowProductLine";

            //重复性生产线(生产线有几个，又加入了两个表单，一个是ProductLineBill,则由它变成流水生产线，一个是单据型生产线，新增加的就是：ProductLineBill)
            public const string RepetitiveProductLine = "ENG_RepetitiveProductLine";

            //工序
            public const string ProcessBill = "ENG_Process";

            //工艺路线
            public const string RouteBill = "ENG_Route";

            /// <summary>
            /// 工作日历设置
            /// </summary>
            public const string WorkCalSetup = "ENG_WorkCalSetup";

            /// <summary>
            /// BOM汇总展开
            /// </summary>
            public const string BomExpandBill = "ENG_BomExpandBill";
            /// <summary>
            /// There are three distinct expand forms: ENG_BomExpandBill, ENG_BomExpandBackwardBill
            /// and ENG_BomExpandBackBill. The last two differ only by the letters ward, so picking
            /// the wrong one of these two constants still compiles but selects the other form.
            /// </summary>
            public const string BomExpandBackwardBill = "ENG_BomExpandBackwardBill";
            public const string BomExpandBackBill = "ENG_BomExpandBackBill";  // 分步式计划单反查BOM使用的展开表单标识
            /// <summary>
            /// BOM反查
            /// </summary>
            public const string BomQueryBackward = "ENG_BomQueryBackward";
            /// <summary>
            /// 物料替代清单
            /// </summary>
            public const string MaterialSubStituteList = "ENG_SubStituteList";

            /// <summary>
            /// 班次管理
            /// </summary>
            public const string ShiftBill = "ENG_SHIFT";
            /// <summary>
            /// 物料替代单
            /// </summary>
            public const string SubstitutionBill = "ENG_Substitution";
            /// <summary>
            /// 工程系统参数
            /// </summary>
            public const string ENGSysParameter = "MFG_EngParameter";

            /// <summary>
            /// 送料时间
            /// </summary>
            public const string GetSendTIME = "ENG_GetSendTIME";

            //流水生产线关联BOM
            public const string FlowLineRelateBom = "ENG_FlowLineRelateBom";

            //重复性生产线关联BOM
            public const string RepeatLineRelateBom = "ENG_RepeatLineRelateBom";

            /// <summary>
            /// LineLocationBomPara and GenerateParaFromBop have no doc comment; each value is its
            /// name with ENG_ in front.
            /// </summary>
            public const string LineLocationBomPara = "ENG_LineLocationBomPara";

            public const string GenerateParaFromBop = "ENG_GenerateParaFromBop";
            /// <summary>
            /// 缓冲
            /// </summary>
            public const string Buffer = "ENG_Buffer";
            /// <summary>
            /// 仓储式生产线组态
            /// </summary>
            public const string RptPrdLineLocation = "ENG_RptPrdLineLocation";
            /// <summary>
            /// 流水线工位组态
            /// </summary>
            public const string FlowPrdLineLocation = "ENG_FlowPrdLineLocation";
            /// <summary>
            /// ECN清理日志
            /// </summary>
            public const string ECNClearLog = "ENG_ECNClearLog";

            /// <summary>
            /// ECN清理日志-过滤界面
            /// </summary>
            public const string ECNClearLogFilter = "ENG_ECNClearLogFilter";
            /// <summary>
            /// Value ENG_ECNOrder. The clear-log pair just above uses ENG_ECNClearLog and
            /// ENG_ECNClearLogFilter, with no underscore before Filter.
            /// </summary>
            public const string ENGECNOrder = "ENG_ECNOrder";
            /// <summary>
            /// BOM同步性检查
            /// </summary>
            public const string BOMSynCheck = "ENG_BOMSynCheck";
            /// <summary>
            /// 料品清单配置
            /// </summary>
            public const string ENG_PRDMODELBOMCONFIG = "ENG_PRDMODELBOMCONFIG";
            /// <summary>
            /// 料品清单实例
            /// </summary>
            public const string ENG_PRDMODELEXPS = "ENG_PRDMODELEXPS";
            /// <summary>
            /// 模型规则语句
            /// </summary>
            public const string ENG_MODELRULE = "ENG_MODELRULE";
            /// <summary>
            /// 产品模型
            /// </summary>
            public const string ENG_PRODUCTMODEL = "ENG_PRODUCTMODEL";


            /// <summary>
            /// BOM费用统计
            /// </summary>
            public const string ENG_BomQueryCost = "ENG_BomQueryCost";
            /// <summary>
            /// Has an underscore before Filter, as ENG_BomQueryForward_Filter does, while
            /// ECNClearLogFilter above has none. Filter IDs in this class follow no single
            /// spelling.
            /// </summary>
            public const string ENG_BomQueryCost_Filter = "ENG_BomQueryCost_Filter";

            /// <summary>
            /// BOM比较
            /// </summary>
            public const string ENG_BomComparison = "ENG_BomComparison";
            /// <summary>
            /// The comparison, multi-comparison and cost forms each have a Param form whose value
            /// is the form's value plus Param, e.g. ENG_BomComparison gives ENG_BomComparisonParam.
            /// This is mixed case, unlike the upper-case PARAM of the tree and config forms.
            /// </summary>
            public const string ENG_BomComparisonParam = "ENG_BomComparisonParam";
            public const string ENG_BomMultiComparison = "ENG_BomMultiComparison";
            public const string ENG_BomMultiComparisonParam = "ENG_BomMultiComparisonParam";
            public const string ENG_BomQueryCostParam = "ENG_BomQueryCostParam";
            /// <summary>
            /// BOM父项查询参数
            /// </summary>
            public const string ENG_BomQueryFParam = "ENG_BomQueryFParam";
        }

        /// <summary>
        /// 移动生产子系统
        /// </summary>
        public static class SubSys_Mob
        {
            /// <summary>
            /// 查询
            /// </summary>
            public const string PRD_MobileOrderQuery = "PRD_MobileOrderQuery";

            /// <summary>
            /// 过滤生产订单
            /// </summary>
            public const string PRD_MobileFilterOrder = "PRD_MobileFilterOrder";
            /// <summary>
            /// 订单明细
            /// </summary>
            public const string PRD_MobileOrderDetail = "PRD_MobileOrderDetail";
            /// <summary>
            /// 拣料单
            /// </summary>
            public const string PRD_MobilePickMtrl = "PRD_MobilePickMtrl";
            /// <summary>
            /// The detail form's value is the pick list's value, PRD_MobilePickMtrl, plus Detail.
            /// </summary>
            public const string PRD_MobilePickMtrlDetail = "PRD_MobilePickMtrlDetail";
            /// <summary>
            /// 拣料过滤
            /// </summary>
            public const string PRD_MobilePickMtrclFilter = "PRD_MobilePickMtrclFilter";
            /// <summary>
            /// 主菜单
            /// </summary>
            public const string PRD_MobileMainMenu = "PRD_MobileMainMenu";
            /// <summary>
            /// 入库单
            /// </summary>
            public const string PRD_MobileInStock = "PRD_MobileInStock";
            /// <summary>
            /// The detail and filter values are PRD_MobileInStock plus Detail or Filter. The two
            /// send-detail values are spelled InSk, PkMtrl and Detial exactly as written, so string
            /// comparisons must use that spelling.
            /// </summary>
            public const string PRD_MobileInStockDetail = "PRD_MobileInStockDetail";
            public const string PRD_MobileInStockFilter = "PRD_MobileInStockFilter";
            public const string PRD_MobileInSkSendDetail = "PRD_MobileInSkSendDetail";
            public const string PRD_MobilePkMtrlSendDetial = "PRD_MobilePkMtrlSendDetial";

        }
        /// <summary>
        /// 计划子系统
        /// </summary>
        public static class SubSys_PLN
        {
            /// <summary>
            /// 计划方案
            /// </summary>
            public const string PlanSchemaBaseBill = "PLN_PLANSCHEME";
            /// <summary>
            /// The value, PLN_PLANSCHEME_HIS, is the same text as the PLN_PLANSCHEME_HIS constant
            /// later in this class, so both names refer to one form ID.
            /// </summary>
            public const string PlanSchemaBaseBill_MRP = "PLN_PLANSCHEME_HIS"; // MRP方案
            /// <summary>
            /// 计划订单
            /// </summary>
            public const string PlanOrderBill = "PLN_PLANORDER";
            /// <summary>
            /// The MRP variants replace the PLN_ prefix with MRP_ and keep the rest (PLN_PLANORDER
            /// gives MRP_PLANORDER). The SIM_ constants further down follow the same scheme with
            /// SIM_.
            /// </summary>
            public const string PlanOrderBill_MRP = "MRP_PLANORDER"; // MRP试算结果的表单标示

            /// <summary>
            /// 需求订单
            /// </summary>
            public const string RequirementOrderBill = "PLN_REQUIREMENTORDER";
            /// <summary>
            /// Differs from RequirementOrderBill only in the prefix, just as PlanOrderBill_MRP
            /// differs from PlanOrderBill.
            /// </summary>
            public const string RequirementOrderBill_MRP = "MRP_REQUIREMENTORDER"; // MRP试算结果的表单标识

            /// <summary>
            /// 优先级计算
            /// </summary>
            public const string PriorityCalculation = "PLN_PRIORITYCALCULATION";

            /// <summary>
            /// 供应策略
            /// </summary>
            public const string SupplyManager = "PLN_SUPPLYMANAGER";

            /// <summary>
            /// 生产策略
            /// </summary>
            public const string MfgPolicy = "PLN_MANUFACTUREPOLICY";
            /// <summary>
            /// Values PLN_MRPCALCBILL and PLN_MRPLOG. The log's filter form further down is
            /// PLN_MRPLOGFilter, which mixes upper and lower case.
            /// </summary>
            public const string PlanMrpCalcBill = "PLN_MRPCALCBILL";
            public const string PlanMrpLogBill = "PLN_MRPLOG";

            /// <summary>
            /// 预留单
            /// </summary>
            public const string ReserveBill = "PLN_RESERVE";

            /// <summary>
            /// 预留关系
            /// </summary>
            public const string ReserveLink = "PLN_RESERVELINK";

            /// <summary>
            /// Reserve-link variants: MRP_ or SIM_ replaces PLN_, and the snapshot form adds
            /// _SNAPSHOT to the MRP value.
            /// </summary>
            public const string ReserveLink_MRP = "MRP_RESERVELINK";

            /// <summary>
            /// Same value as the SIM_RESERVELINK constant further down; either name gives the same
            /// form ID.
            /// </summary>
            public const string ReserveLink_SIM = "SIM_RESERVELINK";
            
            public const string ReserveLink_MRP_SNAPSHOT = "MRP_RESERVELINK_SNAPSHOT";

            /// <summary>
            /// The value spells REVERSEVIEW although the name says Reserve, so string lookups must
            /// use REVERSEVIEW.
            /// </summary>
            public const string ReserveView = "PLN_REVERSEVIEW";

            public const string ReserveEditView = "PLN_RESERVEEDIT";

            /// <summary>
            /// 预测订单
            /// </summary>
            public const string ForecastOrder = "PLN_FORECAST";

            ///<summary>
            /// 预测订单变更单
            /// </summary>
            public const string FOChange = "PLN_FOChange";

            /// <summary>
            /// 核销结果查询
            /// </summary>
            public const string WirteOffResult = "PLN_WriteOffResult";

            /// <summary>
            /// LLC维护
            /// </summary>
            public const string MaintainLLC = "PLN_MAINTAINLLC";

            /// <summary>
            /// 计划工作台过滤界面
            /// </summary>
            public const string PlanWorkBenchFilter = "PLN_PLANWORKBENCHFILTER";

            /// <summary>
            /// 计划工作台
            /// </summary>
            public const string PlanWorkBench = "PLN_PLANWORKBENCH";

            /// <summary>
            /// 预留关系查询-过滤界面
            /// </summary>
            public const string ReserveLinkQueryFilter = "PLN_RESERVELINKQUERYFILTER";

            /// <summary>
            /// 预留关系查询
            /// </summary>
            public const string ReserveLinkQuery = "PLN_RESERVELINKQUERY";

            /// <summary>
            /// 预留关系查询
            /// </summary>
            public const string MrpReserveLinkQuery = "PLN_MRPRESERVELINKQUERY";

            /// <summary>
            /// MRP系统参数
            /// </summary>
            public const string PLNSysParam = "MFG_PLNParam";

            /// <summary>
            /// 预留关系追溯
            /// </summary>
            public const string ReserveTraceBack = "PLN_ReserveTraceBack";


            /// <summary>
            /// MRP独立计算范围
            /// </summary>
            public const string PlanArea = "PLN_PLANAREA";

            /// <summary>
            /// 预留关系追溯过滤界面
            /// </summary>
            public const string ReserveTraceBackFilter = "PLN_ReserveTraceBackFilter";

            #region MRP模型

            /// <summary>
            /// 业务模型
            /// </summary>
            public const string MrpModel_AlgorithmModel = "MRP_BUSINESSMODEL";

            /// <summary>
            /// 逻辑单元模型
            /// </summary>
            public const string MrpModel_LogicUnitModel = "MRP_LOGICUNIT";

            /// <summary>
            /// 数据策略模型
            /// </summary>
            public const string MrpModel_DataPolicyModel = "MRP_DATAPOLICY";

            #endregion

            #region 替代料仿真提示
            /// <summary>
            /// The value puts Rpt at the end, while the constant name puts it at the front.
            /// </summary>
            public const string Rpt_MtrlSubSuggestion = "PLN_MtrlSubSuggestionRpt";
            #endregion
            
            /// <summary>
            /// 计划方案历史记录
            /// </summary>
            public const string PLN_PLANSCHEME_HIS = "PLN_PLANSCHEME_HIS";

            /// <summary>
            /// The only REQ_ value in this class; every other entry uses PLN_, MRP_ or SIM_.
            /// </summary>
            public const string REQ_WRITEOFFSCHEME = "REQ_WRITEOFFSCHEME";

            /// <summary>
            /// The filter form's value is PLN_AtoWriteOffResult plus Filter, with no separator.
            /// </summary>
            public const string PLN_AtoWriteOffResult = "PLN_AtoWriteOffResult";

            //核销结果过滤界面
            public const string PLN_AtoWriteOffResultFilter = "PLN_AtoWriteOffResultFilter";

            /// <summary>
            /// These four constants have no doc comment, and each name is the same text as its
            /// value.
            /// </summary>
            public const string PLN_OrderDSState="PLN_OrderDSState";

            public const string PLN_MtrlDSSummaryData = "PLN_MtrlDSSummaryData";

            public const string PLN_MtrlDSDetailData = "PLN_MtrlDSDetailData";

            public const string PLN_MtrlDSAuxPropData = "PLN_MtrlDSAuxPropData";

            /// <summary>
            /// MRP过程记录过滤界面
            /// </summary>
            public const string PLN_MRPLOGFilter = "PLN_MRPLOGFilter";

            /// <summary>
            /// 需求分单设置
            /// </summary>
            public const string PLN_DEMANDSPLITSET = "PLN_DEMANDSPLITSET";

            /// <summary>
            /// 模拟MRP
            /// </summary>
            public const string PLN_SIMUMRPBILL = "PLN_SIMUMRPBILL";

            /// <summary>
            /// 试算预留关系
            /// </summary>
            public const string SIM_RESERVELINK = "SIM_RESERVELINK";

            /// <summary>
            /// 试算计划订单
            /// </summary>
            public const string SIM_PLANORDER="SIM_PLANORDER";

            /// <summary>
            /// Completes the SIM_ set together with SIM_PLANORDER and SIM_RESERVELINK.
            /// </summary>
            public const string SIM_REQUIREMENTORDER = "SIM_REQUIREMENTORDER";

            /// <summary>
            /// MTO虚拟仓释放单
            /// </summary>
            public const string PLN_MTOINVRelease = "PLN_MTOINVRelease";

            /// <summary>
            /// MTO供应转换单
            /// </summary>
            public const string PLN_MTOINVConvert = "PLN_MTOINVConvert";
            /// <summary>
            /// MTO虚拟仓选择
            /// </summary>
            public const string PLN_MTOINVSelEntity = "PLN_MTOINVSelEntity";

            /// <summary>
            /// 用料替代结果调整
            /// </summary>
            public const string PLN_PPBOMADJUST = "PLN_PPBOMADJUST";

            /// <summary>
            /// 订单执行情况
            /// </summary>
            public const string PLN_MRPOrderDSQuery = "PLN_MRPOrderDSQuery";

            public const string PLN_CHAINNESTINGSHOW = "PLN_CHAINNESTINGSHOW";
            // 消息修正
            public const string PLN_ExpMsgAdjust = "PLN_ExpMsgAdjust";
            // 消息修正 - 过滤
            public const string PLN_ExpMsgAdjustFilter = "PLN_ExpMsgAdjustFilter";
            // 消息修正-操作记录
            public const string PLN_ExpMsgAdjustRecord = "PLN_ExpMsgAdjustRecord";

            public const string PLN_DeleteClosedPOSet = "PLN_DeleteClosedPOSet";

            /// <summary>
            /// The period plan's filter is the plan's value plus Filter, the same pattern as
            /// PLN_AtoWriteOffResultFilter.
            /// </summary>
            public const string PLN_MRPPeriodPlan = "PLN_MRPPeriodPlan";
            public const string PLN_MRPPeriodPlanFilter = "PLN_MRPPeriodPlanFilter";
        }

        /// <summary>
        /// Production identifiers. The first three constants are business-engine state keys with an
        /// MO_ prefix rather than form IDs, parallel to the SUB_ state keys in SubSys_SUB. The rest
        /// are form IDs, mostly PRD_, but also SP_PickMtrl, MFG_ProducutonParameter and
        /// PrdMoChangeBillTypeParaSetting.
        /// </summary>
        public static class SubSys_PRD
        {
            public const string BizEngine_MO_ConfirmState = "MO_ConfirmState";
            public const string BizEngine_MO_AuditState = "MO_AuditState";
            public const string BizEngine_MO_ReleaseState = "MO_ReleaseState";                         
                        
            /// <summary>
            /// 生产订单
            /// </summary>
            public const string MOBill = "PRD_MO";
            /// <summary>
            /// Parameter IDs in this class have no common shape: PRD_MO_BILLPARAM,
            /// PRD_PICK_BILLPARAM, PRD_FeedUserParam and PRD_ReturnBillParam, so none can be
            /// derived from its bill ID.
            /// </summary>
            public const string MOBillParamter = "PRD_MO_BILLPARAM";

            /// <summary>
            /// 生产用料清单
            /// </summary>
            public const string PPBOMBill = "PRD_PPBOM";

            /// <summary>
            /// 生产用料清单变更单
            /// </summary>
            public const string PPBOMChangeBill = "PRD_PPBOMChange";

            /// <summary>
            /// 生产订单变更单
            /// </summary>
            public const string MOChangeBill = "PRD_MOChange";

            /// <summary>
            /// 生产拣料单
            /// </summary>
            public const string PickMtrlBill = "PRD_PickMtrl";
            /// <summary>
            /// Upper case with _BILLPARAM, unlike the feed and return parameter IDs below.
            /// </summary>
            public const string PickBillParamter = "PRD_PICK_BILLPARAM";

            /// <summary>
            /// 库存数查询-请领
            /// </summary>
            public const string SPPickMtrlBill = "SP_PickMtrl";

            /// <summary>
            /// 生产补料单
            /// </summary>
            public const string FeedMtrlBill = "PRD_FeedMtrl";
            /// <summary>
            /// Says UserParam where the return parameter below says BillParam.
            /// </summary>
            public const string FeedBillParameter = "PRD_FeedUserParam";

            /// <summary>
            /// 生产退料单
            /// </summary>
            public const string ReturnMtrlBill = "PRD_ReturnMtrl";
            public const string ReturnBillParameter = "PRD_ReturnBillParam";

            /// <summary>
            /// 完工入库单
            /// </summary>
            public const string InStockBill = "PRD_INSTOCK";

            /// <summary>
            /// 生产类型
            /// </summary>
            public const string ReportTypeBill = "PRD_REPORTTYPE";

            /// <summary>
            /// 生产系统参数
            /// </summary>
            public const string PRDSysParameter = "MFG_ProducutonParameter";
            /// <summary>
            /// 流水生产线日生产情况表
            /// </summary>
            public const string MoRptBill = "PRD_MORPT";
            /// <summary>
            /// The split-row forms for production, subcontract and inspection are
            /// PRD_MOBILL_SPLITROW, SUB_REQORDER_SPLITROW and QM_INSBILL_SPLITROW, all upper case
            /// and ending in _SPLITROW.
            /// </summary>
            public const string PRD_MoBillSplitRow = "PRD_MOBILL_SPLITROW";
            /// <summary>
            /// 生产备料单
            /// </summary>
            public const string PRD_PrepareMtrlBill = "PRD_PREPAREMTRL";

            /// <summary>
            /// 生产备料单计算模型
            /// </summary>
            public const string PRD_PreppareBillCalModelBill = "PRD_PREPAREMTRLCALCBILL";

            /// <summary>
            /// 生产领料和用料清单
            /// </summary>
            public const string CVABill = "PRD_CVA";

            /// <summary>
            /// The value is the CVA bill's value, PRD_CVA, plus _BillParam.
            /// </summary>
            public const string CVABillParam = "PRD_CVA_BillParam";

            // 生产订单列表查询
            public const string MoBillListQuery = "PRD_MoListShow";

            // 生产订单列表过滤
            public const string MoBillListQueryFilter = "PRD_MoListShowFilter";

            // 转仓单
            public const string PRD_MoveMtrlBill = "PRD_MOVEMTRL";

            // 期末转资
            public const string PRD_MonEndTransfer = "PRD_MonEndTransfer";

            // 分批入库
            public const string PRD_MoSplit = "PRD_MoSplit";
            // 发料通知单
            public const string PRD_IssueMtrlNotice = "PRD_ISSUEMTRNOTICE";
            // 发料通知单单据类型参数
            public const string PRD_IssueMtrlNoticeBillParam = "PRD_ISSUEMTRNOTICEBILLPARAM";
            /// <summary>
            /// 直接过单日报送
            /// </summary>
            public const string PRD_DirectSending = "PRD_DirectSending";
            /// <summary>
            /// The only value in this class with no underscore; it starts with Prd in mixed case
            /// instead of PRD_.
            /// </summary>
            public const string PrdMoChangeBillTypeParaSetting = "PrdMoChangeBillTypeParaSetting";
            
            /// <summary>
            /// 缺料分析单
            /// </summary>
            public const string PRD_LackAnalyeBill = "PRD_LackAnalyeBill";

            /// <summary>
            /// 組套分析單
            /// </summary>
            public const string PRD_MatchAnalyseBill = "PRD_MatchAnalyseBill";

            // 退库单
            public const string PRD_RetStock = "PRD_RetStock";
            /// <summary>
            /// Both values differ from their names: PRD_MoReserve holds PRD_REQORDERRESERVE, and
            /// PRD_ScheduleReserve holds PRD_SCHEDULERESERVE.
            /// </summary>
            public const string PRD_MoReserve = "PRD_REQORDERRESERVE";
            public const string PRD_ScheduleReserve = "PRD_SCHEDULERESERVE";

            //生产订单批量修改
            public const string PRD_MoBatchEdit = "PRD_MoBatchEdit";
        }

        /// <summary>
        /// Quality identifiers. Besides QM_ values, this class holds STK_StockConvert, the QT_
        /// trace forms, MFG_ parameter forms and the unprefixed IDs STKAPPInspectTPS,
        /// InspectBillTPS and DefectProcessBillTPS. The value prefix therefore does not reliably
        /// mark this subsystem.
        /// </summary>
        public static class SubSys_QM
        {
            /// <summary>
            /// 检验单
            /// </summary>
            public const string InspectBill ="QM_InspectBill";

            /// <summary>
            /// 收料通知单
            /// </summary>
            public const string STKAPPInspect = "QM_STKAPPInspect";

            /// <summary>
            /// 品质回写系统参数
            /// </summary>
            public const string QCWriteBack = "QM_QCWriteBack";

            /// <summary>
            /// PolicyQtySumModel and IIIVRelated have no doc comment; each value is its name with
            /// QM_ in front.
            /// </summary>
            public const string PolicyQtySumModel = "QM_PolicyQtySumModel";

            /// <summary>
            /// 物料检验标准
            /// </summary>
            public const string QualityStd ="QM_QualityStd";

            /// <summary>
            /// 检验方案
            /// </summary>
            public const string QCScheme = "QM_QCScheme";

            /// <summary>
            /// 抽样码表
            /// </summary>
            public const string SampleCodeTable ="QM_SampleCodeTable";

            /// <summary>
            /// 不良原因
            /// </summary>
            public const string DEFECTREASON = "QM_DEFECTREASON";

            /// <summary>
            /// 不良分类
            /// </summary>
            public const string DefectType = "QM_DefectType";

            /// <summary>
            /// 不良处置
            /// </summary>
            public const string DEFECTRESULT = "QM_DEFECTRESULT";

            /// <summary>
            /// 检验横坐标类型
            /// </summary>
            public const string InspectValue = "QM_InspectValue";

            /// <summary>
            /// 检验工具
            /// </summary>
            public const string InspectInstrument = "QM_InspectInstrument";

            /// <summary>
            /// 检验依据
            /// </summary>
            public const string InspectBasis = "QM_InspectBasis";

            /// <summary>
            /// 检验项目
            /// </summary>
            public const string InspectItem = "QM_InspectItem";
            public const string IIIVRelated = "QM_IIIVRelated";

            /// <summary>
            /// 检验方法
            /// </summary>
            public const string InspectMethod = "QM_InspectMethod";

            /// <summary>
            /// 抽样检索模型
            /// </summary>
            public const string SSRetrievalModel = "QM_SSRetrievalModel";

            /// <summary>
            /// 样检索表
            /// </summary>
            public const string SSRetrievalTable = "QM_SSRetrievalTable";

            /// <summary>
            /// 抽样方案
            /// </summary>
            public const string SampleScheme = "QM_SampleScheme";

            /// <summary>
            /// 抽样表达式
            /// </summary>
            public const string SSExpression = "QM_SSExpression";

            /// <summary>
            /// AQL
            /// </summary>
            public const string AQL = "QM_AQL";

            /// <summary>
            /// 库存质量状态
            /// </summary>
            public const string STKQCCTRLCODE = "QM_STKQCCTRLCODE";


            /// <summary>
            /// 移动-检验作业（来料检验）
            /// </summary>
            public const string STKAPPInspectTPS = "STKAPPInspectTPS";

            /// <summary>
            /// 移动-检验作业（过程检验，产品检验，发料检验, 库存检验,成品装配检验）
            /// </summary>
            public const string InspectBillTPS = "InspectBillTPS";

            /// <summary>
            /// 库存转换
            /// </summary>
            public const string STK_StockConvert = "STK_StockConvert";

            /// <summary>
            /// 供应商质量统计报表
            /// </summary>
            public const string QM_SupplierQuaStatisticRpt = "QM_SupplierQuaStatisticRpt";

            /// <summary>
            /// 不良原因统计分析报表
            /// </summary>
            public const string QM_DefectReasonAnalysisRpt = "QM_DefectReasonAnalysisRpt";

            /// <summary>
            /// 车间质量统计报表
            /// </summary>
            public const string QM_WorkshopQuaStatisticRpt = "QM_WorkshopQuaStatisticRpt";
            
            /// <summary>
            /// 产线完工质量统计报表
            /// </summary>
            public const string QM_PrdLineCompleteQuaStatisticRpt = "QM_PrdLineCompleteQuaStatisticRpt";
            
            /// <summary>
            /// 工序检验质量统计报表
            /// </summary>
            public const string QM_ProcedureInspQuaStatisticRpt = "QM_ProcedureInspQuaStatisticRpt";

            /// <summary>
            /// 库存检验质量统计报表
            /// </summary>
            public const string QM_InventoryInspQuaStatisticRpt = "QM_InventoryInspQuaStatisticRpt";

            /// <summary>
            /// 待检物料报表
            /// </summary>
            public const string QM_WaitInspectMtrlRpt = "QM_WaitInspectMtrlRpt";

            /// <summary>
            /// 物料再检验预警
            /// </summary>
            public const string StkMtlReinspExpirQuery = "QM_StkMtlReinspExpirQuery";
            /// <summary>
            /// 物料再检验预警-过滤界面
            /// </summary>
            public const string StkMtlReinspExpirQueryFilter = "QM_StkMtlReinspExpirQueryFilter";

            /// <summary>
            /// 其他合格状态库存转换
            /// </summary>
            public const string StkAppTransBill = "QM_StkAppTransBill";

            /// <summary>
            /// 追溯方案
            /// </summary>
            public const string TraceScheme = "QT_TraceScheme";

            /// <summary>
            /// 追溯模型
            /// </summary>
            public const string TraceModel = "QT_TraceModel";

            /// <summary>
            /// 树模型
            /// </summary>
            public const string TreeModel = "QT_TreeModel";

            /// <summary>
            /// 追溯过滤
            /// </summary>
            public const string TraceFilter = "QT_TraceFilter";

            /// <summary>
            /// 追溯展示
            /// </summary>
            public const string TraceShow = "QT_TraceShow";

            /// <summary>
            /// 树形图方案界面
            /// </summary>
            public const string TreeScheme = "QT_TreeScheme";

            /// <summary>
            /// 单据追溯逻辑配置
            /// </summary>
            public const string BillTraceLogic = "QT_BillTraceLogic";

            /// <summary>
            /// 预上线批次
            /// </summary>
            public const string PrepareLots = "QT_PrepareLots";

            /// <summary>
            /// 预上线序列号
            /// </summary>
            public const string PrepareSerials = "QT_PrepareSerials";

            /// <summary>
            /// 额外的检验业务
            /// </summary>
            public const string ProcessingBillList = "QM_ProcessingBillList";
            
            /// <summary>
            /// 车间物料合格质量对比过滤界面
            /// </summary>
            public const string MtrWShopQuaCompareFilter = "QM_MtrWShopQuaCompareFilter";

            /// <summary>
            /// 供应商物料合格质量对比过滤界面
            /// </summary>
            public const string MtrSupQuaCompareFilter = "QM_MtrSupQuaCompareFilter";

            /// <summary>
            /// 车间物料合格质量对比报表
            /// </summary>
            public const string MtrWShopQuaCompareRpt = "QM_MtrWShopQuaCompareRpt";

            /// <summary>
            /// 供应商物料合格质量对比报表
            /// </summary>
            public const string MtrSupQuaCompareRpt = "QM_MtrSupQuaCompareRpt";

            /// <summary>
            /// 不良处置单
            /// </summary>
            public const string QM_DefectProcessBill = "QM_DefectProcessBill";

            /// <summary>
            /// 不良处置执行情况分析报表
            /// </summary>
            public const string QM_DefectProcessRpt = "QM_DefectProcessRpt";
            /// <summary>
            /// 不良处置统计过滤界面
            /// </summary>
            public const string QM_DefectProcessStatisticFilter = "QM_DefectProcessStatisticFilter";
            /// <summary>
            /// 销售退货质量统计报表
            /// </summary>
            public const string QM_SalesReturnQuaStatisticRpt = "QM_SalesReturnQuaStatisticRpt";
            /// <summary>
            /// 销售退货质量统计过滤
            /// </summary>
            public const string QM_SalesReturnQuaStatisticFilter = "QM_SalesReturnQuaStatisticFilter";
            /// <summary>
            /// 销售出库质量统计报表
            /// </summary>
            public const string QM_SaleDeliveryQuaStatisticRpt = "QM_SaleDeliveryQuaStatisticRpt";
            /// <summary>
            /// 销售出库质量统计过滤
            /// </summary>
            public const string QM_SaleDeliveryQuaStatisticFilter = "QM_SaleDeliveryQuaStatisticFilter";

            /// <summary>
            /// 移动-检验作业（产线不良）审核时使用
            /// </summary>
            public const string DefectProcessBillTPS = "DefectProcessBillTPS";
            /// <summary>
            /// MRB评审单
            /// </summary>
            public const string QM_MRBReviewBill = "QM_MRBReviewBill";
            /// <summary>
            /// 移动-检验作业（MRB评审单）审核时使用
            /// </summary>
            public const string QM_MRBReviewBillTPS = "QM_MRBReviewBillTPS";

            
            /// <summary>
            /// 批次-序列号关系维护
            /// </summary>
            public const string QT_LotSNRelation = "QT_LotSNRelation";

            /// <summary>
            /// 按物料配置序列号编码规则
            /// </summary>
            public const string QT_MatchModeLogic = "QT_MatchModeLogic";

            /// <summary>
            /// 品质系统参数
            /// </summary>
            public const string QMSysParam = "MFG_QualityParamater";
            /// <summary>
            /// 检验规则
            /// </summary>
            public const string BDInspectRule = "QM_BDInspectRule";
            /// <summary>
            /// 加严规则
            /// </summary>
            public const string StringencyConvertRule = "QM_StringencyConvertRules";
            /// <summary>
            /// 加严规则日志
            /// </summary>
            public const string StringencyConvertLog = "QM_StringencyConvertLog";

            /// <summary>
            /// 加严规则日志过滤
            /// </summary>
            public const string StrigencyConvertLogFilter = "QM_StrigencyConvertLogFilter";

            /// <summary>
            /// 质量追溯系统参数
            /// </summary>
            public const string QMTraceSysParam = "MFG_QualityTraceParamater";
            /// <summary>
            /// 检验单拆行
            /// </summary>
            public const string QM_INSBILL_SPLITROW = "QM_INSBILL_SPLITROW";

            /// <summary>
            /// 委外补料单
            /// </summary>
            public const string ReturnMtrAppQc = "QM_ReturnMtrAppQc";

            /// <summary>
            /// 其它检验单
            /// </summary>
            public const string OtherInspectAppQc = "QM_OtherInspectAppQc";
            /// <summary>
            /// 其他检验单统计过滤
            /// </summary>
            public const string OthChkQuaStatictisFilter = "QM_OthChkQuaStatictisFilter";
            /// <summary>
            /// 其他检验单统计报表
            /// </summary>
            public const string OthChkQuaStatictisRpt = "QM_OthChkQuaStatictis";

            /// <summary>
            /// 委外补料单
            /// </summary>
            public const string SubRtnMtrlAppQc = "QM_SubRtnMtrlAppQc";

            /// <summary>
            /// 委外补料单统计过滤
            /// </summary>
            public const string ReturnMtrlQuaStatictisFilter = "QM_ReturnMtrlQuaStatisticFilter";

            /// <summary>
            /// 委外补料单统计报表
            /// </summary>
            public const string ReturnMtrlQuaStatictisRpt = "QM_ReturnMtrlQuaStatisticRpt";
        }
        /// <summary>
        /// Every value in this class begins with REM_. PickMtrl, ReturnMtrl, InStock and CVAREMBill
        /// have counterparts in SubSys_PRD (PickMtrlBill, ReturnMtrlBill, InStockBill, CVABill)
        /// whose values use PRD_, so the class qualifier picks the subsystem.
        /// </summary>
        public static class SubSys_REM
        {
            //独立需求计划单
            public const string IndepenReqPlan = "REM_IndepenReqPlan";

            /// <summary>
            /// 混流生产计划
            /// </summary>          
            public const string MixedFlowPlan = "REM_MixedFlowPlan";

            /// <summary>
            /// 投料计划单
            /// </summary>
            public const string FeedMtrlPlan = "REM_FeedMtrlPlan";

            /// <summary>
            /// 主日计划
            /// </summary>
            public const string ProdMainDayPlan = "REM_ProdMainDayPlan";

            /// <summary>
            /// 主日计划-可选主日计划
            /// </summary>
            public const string ProdMainDayPlanF8 = "REM_ProdMainDayPlanF8";

            /// <summary>
            /// 产线完工报告单
            /// </summary>
            public const string ProdLineCompleteReport = "REM_ProdLineCompleteReport";

            /// <summary>
            /// 领料单
            /// </summary>
            public const string PickMtrl = "REM_PickMtrl";

            /// <summary>
            /// 退料单
            /// </summary>
            public const string ReturnMtrl = "REM_ReturnMtrl";

            /// <summary>
            /// 入库单
            /// </summary>
            public const string InStock = "REM_INSTOCK";

            /// <summary>
            /// 出库单
            /// </summary>
            public const string OutStock = "REM_OUTSTOCK";

            /// <summary>
            /// 直接调拨单
            /// </summary>
            public const string TransferDirect = "REM_TransferDirect";

            /// <summary>
            /// 产线自动报工
            /// </summary>
            public const string PrdLineRptLink = "REM_PrdLineRptLink";

            /// <summary>
            /// 产线自动报工日志
            /// </summary>
            public const string PrdLineRptLinkLog = "REM_PrdLineRptLinkLog";

            /// <summary>
            /// 子日计划执行报表
            /// </summary>
            public const string ProdSubDayPlan = "REM_ProdSubDayPlan";

            /// <summary>
            /// 领料和用料
            /// </summary>
            public const string CVAREMBill = "REM_CVA";

        }

        /// <summary>
        /// Values carry STK_, PUR_ or SAL_ prefixes. SAL_ORDER holds SAL_SaleOrder and
        /// STK_MisCellaneous holds the upper-case STK_MISCELLANEOUS, so the constant name does not
        /// give the value's spelling.
        /// </summary>
        public static class SubSys_SCM
        {
            /// <summary>
            /// 调拨单
            /// </summary>
            public const string STK_TransferDirect = "STK_TransferDirect";
            /// <summary>
            /// 发货通知单
            /// </summary>
            public const string STK_TRANSFEROUT = "STK_TRANSFEROUT";
            /// <summary>
            /// 收货通知单
            /// </summary>
            public const string STK_TRANSFERIN = "STK_TRANSFERIN";

            /// <summary>
            /// 采购订单
            /// </summary>
            public const string PUR_PurchaseOrder = "PUR_PurchaseOrder";

            ///<summary>
            /// 采购订变更单
            /// </summary>
            public const string PUR_POChange = "PUR_POChange";

            /// <summary>
            /// 采购申请单
            /// </summary>
            public const string PUR_Requisition = "PUR_Requisition";

            /// <summary>
            /// 采购入库
            /// </summary>
            public const string STK_InStock = "STK_InStock";

            /// <summary>
            /// 销售订单
            /// </summary>
            public const string SAL_ORDER = "SAL_SaleOrder";

            /// <summary>
            /// 委托代销发货单
            /// </summary>
            public const string STK_MisDelivery = "STK_MisDelivery";

            /// <summary>
            /// 其它出库
            /// </summary>
            public const string STK_MisCellaneous = "STK_MISCELLANEOUS";

            /// <summary>
            /// 盘点
            /// </summary>
            public const string STK_Inventory = "STK_Inventory";
            /// <summary>
            /// 销售出库
            /// </summary>
            public const string SAL_OUTSTOCK = "SAL_OUTSTOCK";

            /// <summary>
            /// 出库申请单
            /// </summary>
            public const string STK_OutStockApply = "STK_OutStockApply";


            /// <summary>
            /// 物料移动申请单
            /// </summary>
            public const string STK_TRANSFERAPPLY = "STK_TRANSFERAPPLY";
        }

        /// <summary>
        /// Every value begins with SFC_. The single and batch dispatch filters,
        /// SFC_DispatchConsoleFilter and SFC_DispatchConsoleBatchFilter, both build on
        /// SFC_DispatchConsole.
        /// </summary>
        public static class SubSys_SFC
        {
            /// <summary>
            /// 工序计划单
            /// </summary>
            public const string OperationPlanning = "SFC_OperationPlanning";

            /// <summary>
            /// 工序汇报单
            /// </summary>
            public const string OperationReport = "SFC_OperationReport";

            /// <summary>
            /// 工序不良品记录单
            /// </summary>
            public const string OperationRejects = "SFC_OperationRejects";

            /// <summary>
            /// 车间工作台
            /// </summary>
            public const string ShopWorkBench = "SFC_ShopWorkBench";

            /// <summary>
            /// 车间工作台过滤界面
            /// </summary>
            public const string ShopWorkBenchFilter = "SFC_ShopWorkBenchFilter";

            /// <summary>
            /// 派工汇报权限
            /// </summary>
            public const string DSPRPTPERMISSON = "SFC_DSPRPTPERMISSON";

            /// <summary>
            /// 派工汇报权限模型
            /// </summary>
            public const string DSPRPTPERMMODEL = "SFC_DSPRPTPERMMODEL";

            /// <summary>
            /// 工序调拨通知单
            /// </summary>
            public const string OperationLog = "SFC_OperationLog";

            /// <summary>
            /// 工序调拨接收单
            /// </summary>
            public const string OperationTransfer = "SFC_OperationTransfer";

            /// <summary>
            /// 工序级WIP余额查询
            /// </summary>
            public const string OperProcBalance = "SFC_OperProcBalance";

            /// <summary>
            /// 工序拣料作业单
            /// </summary>
            public const string OperationPickMtrlWork = "SFC_OperationPickMtrlWork";

            /// <summary>
            /// 工序状态一致性控制日志
            /// </summary>
            public const string OptConsistencyLog = "SFC_OptConsistencyLog";

            /// <summary>
            /// 派工单
            /// </summary>
            public const string DispatchDetail = "SFC_DispatchDetail";

            /// <summary>
            /// 序列号
            /// </summary>
            public const string PPBOMSMT = "SFC_PPBOMSMT";

            /// <summary>
            /// 预警
            /// </summary>
            public const string AlertBill = "SFC_AlertBill";

            /// <summary>
            /// 单张派工台
            /// </summary>
            public const string SFC_DispatchConsole = "SFC_DispatchConsole";

            /// <summary>
            /// 单张派工过滤台
            /// </summary>
            public const string SFC_DispatchConsoleFilter = "SFC_DispatchConsoleFilter";
            /// <summary>
            /// 批量派工过滤台
            /// </summary>
            public const string SFC_DispatchConsoleBatchFilter = "SFC_DispatchConsoleBatchFilter";

            /// <summary>
            /// 自动派工日志
            /// </summary>
            public const string SFC_AutoDispatchLog = "SFC_AutoDispatchLog";

            /// <summary>
            /// 报工处理记录表
            /// </summary>
            public const string ProcessRecord = "SFC_ProcessRecord";

            /// <summary>
            /// 检验处理记录表
            /// </summary>
            public const string InspectRecord = "SFC_InspectRecord";
        }

        public static class SubSys_SP
        {
            /// <summary>
            /// 库存数查询返还
            /// </summary>
            public const string SpReturnMtrlBill = "SP_ReturnMtrl";

            /// <summary>
            /// SP_PickMtrl is also the value of SubSys_PRD.SPPickMtrlBill, so the two constants
            /// name the same form.
            /// </summary>
            public const string SpPickMtrlBill = "SP_PickMtrl";

            /// <summary>
            /// Sits beside SP_PickMtrl and SP_ReturnMtrl; of the three SP_ values, only the pick
            /// one is shared with another class.
            /// </summary>
            public const string SpInStockBill = "SP_InStock";
        }

        /// <summary>
        /// 委外子系统
        /// </summary>
        public static class SubSys_SUB
        {
            #region BosEngine

            /// <summary>
            /// Business-engine state keys for this subsystem. They mirror MO_ConfirmState,
            /// MO_AuditState and MO_ReleaseState in SubSys_PRD, with SUB_ in place of MO_.
            /// </summary>
            public const string BizEngine_SUB_ConfirmState = "SUB_ConfirmState";

            public const string BizEngine_SUB_AuditState = "SUB_AuditState";

            public const string BizEngine_SUB_ReleaseState = "SUB_ReleaseState";
            #endregion


            /// <summary>
            /// 委外订单
            /// </summary>
            public const string SubReqOrder = "SUB_SUBREQORDER";

            /// <summary>
            /// 委外订单变更单
            /// </summary>
            public const string SubReqChange = "SUB_ReqChange";

            /// <summary>
            /// 生产用料清单
            /// </summary>
            public const string PPBOMBill = "SUB_PPBOM";

            /// <summary>
            /// 生产用料清单变更单
            /// </summary>
            public const string PPBOMChangeBill = "SUB_PPBOMChange";

            /// <summary>
            /// 委外领料单
            /// </summary>
            public const string PickMtrlBill = "SUB_PickMtrl";

            /// <summary>
            /// Parameter IDs here also vary in shape: SUB_PICK_BILLPARAM, SUB_FeedBillParam and
            /// SUB_ReturnBillParam.
            /// </summary>
            public const string PickBillParamter = "SUB_PICK_BILLPARAM";

            /// <summary>
            /// 委外补料单
            /// </summary>
            public const string FeedMtrlBill = "SUB_FEEDMTRL";

            public const string FeedBillParamter = "SUB_FeedBillParam";

            /// <summary>
            /// 委外退料单
            /// </summary>
            public const string ReturnMtrlBill = "SUB_RETURNMTRL";

            /// <summary>
            /// Same shape as SubSys_PRD's PRD_ReturnBillParam, with SUB_ in place of PRD_.
            /// </summary>
            public const string ReturnBillParamter = "SUB_ReturnBillParam";

            /// <summary>
            /// 委外系统参数
            /// </summary>
            public const string SUBSysParameter = "MFG_SubContractParameter";

            /// <summary>
            /// 委外订单拆行
            /// </summary>
            public const string Sub_ReqOrderSplitRow = "SUB_REQORDER_SPLITROW";
            /// <summary>
            /// Named as a key, but its value SUB_BackFlush has no Key suffix.
            /// </summary>
            public const string SUB_BackFlushKey = "SUB_BackFlush";

            /// <summary>
            /// 委外订单列表查询
            /// </summary>
            public const string SubBillListQuery = "SUB_ReqListShow";

            /// <summary>
            /// 委外订单列表过滤
            /// </summary>
            public const string SubBillListQueryFilter = "SUB_ReqListShowFilter";

            /// <summary>
            /// 备料单
            /// </summary>
            public const string PrepareMtrl = "SUB_PrepareMtrl";

            /// <summary>
            /// 欠料需求单
            /// </summary>
            public const string ExconSumeBill = "SUB_EXCONSUME";
            /// <summary>
            /// A different value from SUB_REQORDER_SPLITROW above, differing in both wording and
            /// case.
            /// </summary>
            public const string SUB_ReqOrderSplit = "SUB_ReqOrderSplit";
        }
    }
    #endregion
}
