using System;
using Kingdee.BOS.Core.Enums;

namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// Shared status, type and key values for the planning modules. Values stored in bills or
    /// tables must not be renumbered. Nested types declared in BOSEnums can be reached through this
    /// class as well.
    /// </summary>
    public class Enums : BOSEnums
    {
        // 080 PRDReportBillEdit.SNMenu.cs:119-154 (under using static Enums). Values without evidence.
        /// <summary>序列号等文本字段的录入方式</summary>
        public enum TextEditStyle
        {
            /// <summary>不控制：录入与选择都可</summary>
            NoControl = 0,
            /// <summary>只能扫码（文本录入，无选择按钮）</summary>
            Barcode = 1,
            /// <summary>选择或扫码</summary>
            ChoseAnd_Barcode = 2
        }

        /// <summary>
        /// Enums for reservation (reserve) links between demand, supply and stock.
        /// </summary>
        public class PLN_ReserveModel
        {
            /// <summary>
            /// 保留关系构建来源类型
            /// </summary>
            public enum Enu_ReserveBuildType
            {
                /// <summary>
                /// 保留关系由手工创建
                /// </summary>
                KdByManual = 0,
                /// <summary>
                ///  保留关系由需求单据转换创建
                /// </summary>
                KdByBillConvert = 1,
                /// <summary>
                /// 保留关系由实时MRP创建
                /// </summary>
                KdByMrp = 2,
                /// <summary>
                /// 保留关系由库存单据释放创建
                /// </summary>
                KdManualByLockStock = 4,
                AutoBuild = 5, // 079 (DeleteReserveLinkPolicy.cs:132); no value for it in the tree: the next free number
                CARRYORDER = 6, // 079 (DefaultNetCalc.cs:1331); no value for it in the tree: the next free number
                DemandStrongRule = 7, // 079 (DeleteReserveLinkPolicy.cs:132); no value for it in the tree: the next free number
                ReserveBuild = 8, // 079 (NetCalcCsdSubsItem.cs:160); no value for it in the tree: the next free number
                Enu_PPBomInput = 9, // 078 (CascadeAdj/CascadeUpdateReserveLinkAction.cs:587); value without evidence: the next free number
                Enum_DirectReserve = 10, // 078 (ReserveLinkService.ReleaseInBusinessFlow.cs:311); value without evidence: the next free number
                Normal = 11, // 078 (Reserve/ReserveBillConvert.cs:184); value without evidence: the next free number
                PurchaseOrder = 12, // 078 (ReserveLinkService.MrpLinkData.cs:126); value without evidence: the next free number
                TrackingLink = 13, // 078 (ReserveLinkService.ParentDemandQty.cs:397); value without evidence: the next free number
                Weak = 14, // 078 (ReserveLinkService.MrpLinkCreation.cs:133); value without evidence: the next free number
                isManualBom = 15, // 078 (ReserveLinkService.ParentDemandQty.cs:392); value without evidence: the next free number
                isManualReserve = 16, // 078 (ReserveLinkService.ParentDemandQty.cs:392); value without evidence: the next free number
            }

            /// <summary>
            /// 预留单据转换类型
            /// </summary>
            public enum Enu_ReserveConverType
            {
                /// <summary>
                /// 通过单据行生成保留关系
                /// </summary>
                KdBillToLink = 0,
                /// <summary>
                /// 通过存量生成保留关系
                /// </summary>
                KdViewTolink = 1
            }
            /// <summary>
            ///  预留关系转换类型
            /// </summary>
            public enum Enu_ReserveLinkConverType
            {
                /// <summary>
                /// 供应单据
                /// </summary>
                KdSupply = 0,
                /// <summary>
                /// 带源需求
                /// </summary>
                KdRelativeDemand = 1,
                /// <summary>
                /// 独立需求
                /// </summary>
                KdIndependDemand = 2,
                /// <summary>
                /// 原始业务单据的保留关系转换
                /// </summary>
                KdOriginalConvert = 3
            }
            /// <summary>
            /// 预留转换查询类型
            /// </summary>
            public enum Enu_ReserveQueryType
            {
                /// <summary>
                /// 查询源需求
                /// </summary>
                KdSrcDemand = 0,
                /// <summary>
                /// 查询需求
                /// </summary>
                KdDemand = 1,
                /// <summary>
                /// 查询供应
                /// </summary>
                KdSupply = 2,
                /// <summary>
                /// 查询上层需求
                /// </summary>
                KdParentDemand = 3,
                /// <summary>
                /// BOM所有层预留
                /// </summary>
                KdAll = 4,
                /// <summary>
                /// BOM层预留
                /// </summary>
                KdAsAllDirect = 5,
                // Default of optional parameters in IxbeNo.MFG.Contracts; no value for it is in the tree: the next free number, chosen without evidence.
                None = 6,
                DestBill = 7, // 080 (TraceMtrlForPcPlatformEdit.cs:360); value without evidence: the next free number
                AllLink = 8, // 078 (ReserveLinkService.cs:264); value without evidence: the next free number
                AllType = 9, // 078 (Reserve/ReserveDataService.RelationLinks.cs:205); value without evidence: the next free number
                ReservedLinkViewData = 10, // 078 (Reserve/ReleaseLinkAction/ReleaseLinkByReserveType.cs:127); value without evidence: the next free number
            }
            /// <summary>The kind of a reserve link row (078 GetDSBySelBillAction.cs:109/122, OutStockOnReserveUnEnable.cs:180 compare it, cast to int, with ReserveLinkView.Entity.LinkType). Values without evidence.</summary>
            public enum ReserveLinkType
            {
                Direct = 0,
                Virtual = 1,
                WeekPlanLink = 2
            }

            /// <summary>
            /// 预留转MRP的预留关系状态
            /// </summary>
            public enum Enu_ReserveStatus
            {
                /// <summary>
                /// 默认状态。当只传了单据转换投影类型时，传此值
                /// </summary>
                KdDefault = 0,
                /// <summary>
                /// 无预留，但可以创建预留关系
                /// </summary>
                KdNone = 1,
                /// <summary>
                /// 已预留关系并绑了物料
                /// </summary>
                KdReserve = 2,
                /// <summary>
                /// 已释放，将预留出来的物料删了
                /// </summary>
                KdRelease = 3,
                PROVISIONAL = 4, // 078 (ReserveDataService.ConvertLogsAndExpandQty.cs:215); value without evidence: the next free number
                AlreadyReserve = 5, // 078 (Reserve/ReserveBillConvert.cs:201); value without evidence: the next free number
                Available = 6, // 078 (Reserve/ReleaseLinkAction/OutStockWithNoReserveAction.cs:179); value without evidence: the next free number
                C = 7, // 078 (Reserve/DefaultPolicyAction/DeleteReserveLinkAction.cs:148); value without evidence: the next free number
                Delete = 8, // 078 (Reserve/ReleaseLinkAction/OutStockWithReserveAction.cs:227); value without evidence: the next free number
                Enu_Reserved = 9, // 078 (Reserve/UpdateAction/PPBomUpdateAction/PPBomDataChangeClassifyAction.cs:194); value without evidence: the next free number
                ForceRelease = 10, // 078 (Reserve/UpdateAction/QtyUpdateBySrcDemandAtcion.cs:159); value without evidence: the next free number
                NoRelease = 11, // 078 (Reserve/ReleaseLinkAction/GetDSBySelBillAction.cs:145); value without evidence: the next free number
                NotReserve = 12, // 078 (Reserve/ReleaseLinkAction/ReleaseLinkBySrcDemandAction.cs:167); value without evidence: the next free number
                PartReserve = 13, // 078 (Reserve/ReleaseLinkAction/ReleaseLinkSupplyAction.cs:119); value without evidence: the next free number
                Reserving = 14, // 078 (Reserve/ReleaseLinkAction/ReleaseLinkEntryAction.cs:83); value without evidence: the next free number
                SKAllocated = 15, // 078 (Reserve/ReleaseLinkAction/ReleaseLinkByInvAction.cs:201); value without evidence: the next free number
                SemiReserved = 16, // 078 (Reserve/ReleaseLinkAction/ReleaseWeakLinkSupply.cs:221); value without evidence: the next free number
                UnReserve = 17, // 078 (Reserve/ReleaseLinkAction/ReleaseLinkDemandAction.cs:182); value without evidence: the next free number
                noCreateOrder = 18, // 078 (Reserve/UnConvertAction/ReductionIndMoAction.cs:137); value without evidence: the next free number
                noReserve = 19, // 078 (Reserve/DefaultPolicyReserveBillAction/ReserveLinkEditAction.cs:333); value without evidence: the next free number
                Noding = 20, // 078 (Reserve/UpdateAction/QtyUpdateBySupplyAction.cs:272); value without evidence: the next free number
            }
            /// <summary>
            /// 表达需求或供应与物料的预留关系
            /// </summary>
            public enum Enu_ReserveType
            {
                /// <summary>
                /// 无预留，但可以创建预留关系
                /// </summary>
                KdNone = 0,
                /// <summary>
                /// 已预留关系并绑了物料
                /// </summary>
                KdStrong = 3,
                /// <summary>
                /// Reserve strength values are not in declaration order: KdStrong is 3, KdWeaked 1
                /// and KdNoLink 2. Any range or ordering test must use these numbers, not the order
                /// of the members.
                /// </summary>
                KdWeaked = 1,
                KdNoLink = 2,
                Enu_NoReserve = 4, // 079 (UpdatePLBomData.cs:43); no value for it in the tree: the next free number
                NotRequiredReserve = 5, // 079 (AbstractDemandDataPolicy.cs:361); no value for it in the tree: the next free number
                ENGREVERSE = 6, // 057 (ReverseView.AfterSave.cs:118); value without evidence: the next free number
                LessCloth = 7, // 078 (Reserve/ReserveBillConvert.cs:112); value without evidence: the next free number
                LessReserve = KdWeaked, // 078 (Reserve/ReleaseLinkAction/ReleaseLinkByInvAction.cs:185/219): links are written with 1 for a weak reserve; the weak (less) reserve it releases is that value
                NoTrackReserve = 9, // 078 (Reserve/ReserveBillConvert.cs:112); value without evidence: the next free number
                PreReserve = 10, // 078 (Reserve/ReleaseLinkAction/ReleaseLinkByReserveType.cs:79); value without evidence: the next free number
                Releasereserved = 11, // 078 (Reserve/ReleaseLinkAction/GetDSBySelBillAction.cs:92); value without evidence: the next free number
            }
        }

        /// <summary>
        /// Enums that steer BOM expansion.
        /// </summary>
        public class BomExpand
        {
            /// <summary>
            /// Selects where BOM expansion reads its data. 0 is the default, so an unset field
            /// means KdDefault.
            /// </summary>
            public enum Enu_BomExpandMode
            {
                /// <summary>
                /// 默认模式
                /// </summary>
                KdDefault = 0,
                /// <summary>
                /// 内存模式
                /// </summary>
                KdMemoryOnly = 1,
                Expand = 2, // 079 (CreateDelayDemandByVirtualMtrl.cs:727); no value for it in the tree: the next free number
                PlanToBoms = 3, // 079 (CreatePLBomPolicy.cs:114); no value for it in the tree: the next free number
                SingleMaterialExpand = 4, // 079 (GetRelativeMaterialDataPolicy.cs:76); no value for it in the tree: the next free number
                Real = 5, // 057 (MrpComputeWizardPlugIn.RunMrp.cs:312); value without evidence: the next free number
                SmallLargeQty = 6, // 057 (LowestBomCode.cs:1217); value without evidence: the next free number
                Direct = 7, // 078 (PlanOrderService.cs:815); value without evidence: the next free number
            }

            /// <summary>
            /// Row flags for expanded BOM rows. The underlying type is int, so at most 31 positive
            /// bits are available.
            /// </summary>
            [Flags]
            public enum Enu_BomExpandRowControl
            {
                /// <summary>
                /// Flag word for BOM expansion rows. Members are single bits and can be ORed
                /// together; for example KdHasChild | KdIsMpsMtrl is 5. Test a bit with a mask, not
                /// with equality.
                /// </summary>
                KdNone = 0,
                /// <summary>
                /// ~0 sets every bit, including bits no member names yet. A row flag set to KdAll
                /// therefore tests true for any flag added later.
                /// </summary>
                KdAll = ~0,
                /// <summary>
                /// Bit 1.
                /// </summary>
                KdHasChild = 1,
                /// <summary>
                /// Bit 2.
                /// </summary>
                KdHasParent = 2,
                /// <summary>
                /// Bit 4.
                /// </summary>
                KdIsMpsMtrl = 4,
                /// <summary>
                /// Bit 8.
                /// </summary>
                KdSupplyOrgIsDefault = 8,
                /// <summary>
                /// Bit 16.
                /// </summary>
                KdIsCsdYieldRate = 16,
                /// <summary>
                /// Bit 32.
                /// </summary>
                KdOwnerIdIsDefault = 32,
                /// <summary>
                /// Bit 64.
                /// </summary>
                KdOwnerTypeIdIsSupplier = 64,
                /// <summary>
                /// Bit 128, the highest bit in use.
                /// </summary>
                KdOwnerIdIsDefaultPl = 128,
                NoUseSubComponent = 256, // no evidence for its value: the next free number. (flags)
                AcceptVirtualMtrl = 512, // 079 (CreateDelayDemandByVirtualMtrl.cs:168); no value for it in the tree: the next free bit
                BuyMgr = 1024, // 079 (MrpDSDataUtil.cs:931); no value for it in the tree: the next free bit
                FilterParentRow = 2048, // 079 (CreatePLBomPolicy.cs:262); no value for it in the tree: the next free bit
                IsNoPickMtrl = 4096, // 079 (MrpNetCalcUtil.cs:1368); no value for it in the tree: the next free bit
                IsOuted = 8192, // 079 (MrpNetCalcUtil.cs:1373); no value for it in the tree: the next free bit
                UnNeedStatisticsRow = 16384, // 079 (CreatePLBomPolicy.cs:290); no value for it in the tree: the next free bit
                FixScrapRow = 32768, // 078 (PlanOrderService.cs:604); value without evidence: the next free bit
            }
        }

        /// <summary>
        /// Enums for MRP calculation, demand and supply rows, logging and plan orders.
        /// </summary>
        public class PLN_MrpModel
        {
            /// <summary>
            /// 需求消耗类型
            /// </summary>
            public enum Enu_ConsumeType
            {
                /// <summary>
                /// 无消耗
                /// </summary>
                KdNone = 0,
                /// <summary>
                /// 按日期正序消耗
                /// </summary>
                KdForDateAsc = 1,
                /// <summary>
                /// 按日期倒序消耗
                /// </summary>
                KdForDateDesc = 2,
                ConsumeFuSource = 3, // 079 (DefaultNetCalc.cs:1022); no value for it in the tree: the next free number
                FIFO = 4, // 079 (MrpDSDataUtil.cs:272); no value for it in the tree: the next free number
                FirstConsume = 5, // 079 (DefaultNetCalc.cs:1230); no value for it in the tree: the next free number
                Intelligent = 6, // 079 (NetCalcCsdSubsItem.cs:747); no value for it in the tree: the next free number
            }

            /// <summary>
            /// 需求单据优先级
            /// </summary>
            public enum Enu_DemandBillPriority
            {
                /// <summary>
                /// 无优先级
                /// </summary>
                KdDefault = 0,
                /// <summary>
                /// 安全库存优先
                /// </summary>
                KdSafeStockFirst = 100,
                /// <summary>
                /// 安全库存最后
                /// </summary>
                KdSafeStockLast = -1
            }


            /// <summary>
            /// Mrp需求合并方式类型——合并时使用源单的哪个单号（合并的条件不完全相同，以此区分）
            /// </summary>
            public enum Enu_DemandMergeType
            {
                /// <summary>
                /// 不合并
                /// </summary>
                KdMergeNone = 0,
                /// <summary>
                /// 通过源单行ID合并
                /// </summary>
                KdMergeByInterId = 1,
                /// <summary>
                /// 通过源单分录ID合并
                /// </summary>
                KdMergeByEntryId = 2,
                /// <summary>
                /// 根据物料ID按日合并
                /// </summary>
                KdMergeByMaterialId = 5,
                FOInClude = 6, // 079 (MrpGlobalDataContext.cs:974); no value for it in the tree: the next free number
            }

            /// <summary>
            /// 直接需求单据来源类型，如：PRD_MO欠料类型、SD_FHZ欠料类型
            /// </summary>
            public enum Enu_DirectDemandSourceType
            {
                /// <summary>
                /// 无单据
                /// </summary>
                KdNone = 0,
                /// <summary>
                /// 销售合同
                /// </summary>
                KdFO = 1,
                /// <summary>
                /// 销售订单
                /// </summary>
                KdSO = 2,
                /// <summary>
                /// 核销单
                /// </summary>
                KdWriteOff = 3,
                /// <summary>
                /// 生产订单
                /// </summary>
                KdMO = 4,
                /// <summary>
                /// 生产领料单
                /// </summary>
                KdPL = 5,
                /// <summary>
                /// ERP逆向领退单
                /// </summary>
                KdRO = 6,
                /// <summary>
                /// 委外订单
                /// </summary>
                KdSUBREQ = 7,
                // 057 PlanSchemaEdit / MrpComputeWizardPlugIn: the same sources under their bill names
                FORECAST = KdFO,
                SALEORDER = KdSO,
                MO = KdMO,
                PLANORDER = KdPL,
                REQORDER = KdRO,
                SUBAPPLY = KdSUBREQ,
                STK_TRANSFERAPPLY = 8, // 057 (PlanSchemaEdit.cs:858); value without evidence: the next free number
                BOM = 9, // 057 (PlanSchemaEdit.cs:863); value without evidence: the next free number
                COMPROMISE = 10, // 057 (PlanSchemaEdit.cs:867); value without evidence: the next free number
                PUR_PURCHASEAPPLY = 11, // 057 (PlanSchemaEdit.cs:872); value without evidence: the next free number
                STK_TRANSFERDIRECT = 12, // 057 (PlanSchemaEdit.cs:883); value without evidence: the next free number
                AssignBalanceResult = 13, // 078 (PlanSchemaService.cs:52); value without evidence: the next free number
            }
            /// <summary>
            /// 间接需求单据来源类型
            /// </summary>
            public enum Enu_IndirectDemandSourceType
            {
                /// <summary>
                /// 无
                /// </summary>
                KdNone = 0,
                /// <summary>
                /// 委外订单
                /// </summary>
                KdSubReqOrder = 1,
                /// <summary>
                /// 生产订单
                /// </summary>
                KdMO = 2,
                /// <summary>
                /// 生产领料单
                /// </summary>
                KdPL = 3,
                /// <summary>
                /// 委外退料单
                /// </summary>
                KdReturnMtrlBill = 4,
                /// <summary>
                /// 委外补料单
                /// </summary>
                KdFeedMtrlBill = 5,
                /// <summary>
                /// 其他出库单
                /// </summary>
                KdStkMisDelivery = 6,
                /// <summary>
                /// 调拨出库单
                /// </summary>
                KdStkTransferOut = 7,
                /// <summary>
                /// 需求订单
                /// </summary>
                KdRequireOrder = 8,
                /// <summary>
                /// 委外补料单
                /// </summary>
                KdSubFeedMtrlBill = 9,
                /// <summary>
                /// 生产退料单
                /// </summary>
                KdSubReturnMtrlBill = 0,
                /// <summary>
                /// 直接调拨申请单
                /// </summary>
                KdTransferDirect = 10,
                /// <summary>
                /// 独立需求计划
                /// </summary>
                kdREMIndepenReqPlan = 11,
                /// <summary>
                /// 混合流程计划
                /// </summary>
                kdREMMixedFlowPlan = 12,
                /// <summary>
                /// 生产委外日计划
                /// </summary>
                kdREMProdSubDayPlan = 13,
                /// <summary>
                /// 异构间调拨申请
                /// </summary>
                kdSTK_TRANSFERAPPLY = 17,
                /// <summary>
                /// 其他出库申请
                /// </summary>
                kdSTK_OutStockApply = 18,
                /// <summary>
                /// 委外领料记录
                /// </summary>
                kdSUB_EXCONSUME = 19,
                MaterialRequisition = 20, // 078 (PlanSchemaService.cs:108); value without evidence: the next free number
                OperationRework = 21, // 078 (PlanSchemaService.cs:109); value without evidence: the next free number
                PickMtrlOfPOToSubReqOrder = 22, // 078 (PlanSchemaService.cs:100); value without evidence: the next free number
                Picking = 23, // 078 (PlanSchemaService.cs:97); value without evidence: the next free number
                UrgentRequirementPlan = 24, // 078 (PlanSchemaService.cs:89); value without evidence: the next free number
            }

            /// <summary>
            /// MRP资源库模式类型
            /// </summary>
            public enum Enu_ModelRunMode
            {
                /// <summary>
                /// 计算MRP
                /// </summary>
                KdRunMrp = 0,
                /// <summary>
                /// 按照资源库运算
                /// </summary>
                KdRunDSData = 1,
                /// <summary>
                /// 按照模拟数据库运算
                /// </summary>
                KdRunSim = 2,
                ByWeek = 3, // 079 (PrdPPBOMDataPolicy.cs:137); no value for it in the tree: the next free number
                CalcAndViewMode = 4, // 079 (GetSupplyDataLogicUnit.cs:68); no value for it in the tree: the next free number
                Develop = 5, // 079 (MrpCommonPolicy.cs:63); no value for it in the tree: the next free number
                FULL = 6, // 079 (WORDataPolicy.cs:137); no value for it in the tree: the next free number
                GrossRequirement = 7, // 079 (GetRelativeMaterialDataPolicy.cs:69); no value for it in the tree: the next free number
                KdTrial = 8, // 079 (NetCalcLogicUnit.cs:776); no value for it in the tree: the next free number
                KeepAll = 9, // 079 (PrdPPBOMDataCloseForAtoPolicy.cs:28); no value for it in the tree: the next free number
                KeepChanged = 10, // 079 (ReserveBillDataPolicy.cs:53); no value for it in the tree: the next free number
                LJ = 11, // 079 (FODataPolicy.cs:86); no value for it in the tree: the next free number
                Mps = 12, // 079 (AbstractGetBomAddedMtrlPolicy.cs:162); no value for it in the tree: the next free number
                NORMAL = 13, // 079 (WORDataPolicy.cs:181); no value for it in the tree: the next free number
                NetRequirement = 14, // 079 (MrpGlobalDataContext.cs:104); no value for it in the tree: the next free number
                NormalMode = 15, // 079 (InitializeLogicUnit.cs:52); no value for it in the tree: the next free number
                Plan = 16, // 079 (RODataPolicy.cs:53); no value for it in the tree: the next free number
                PlanArray = 17, // 079 (FOIndDataPolicy.cs:44); no value for it in the tree: the next free number
                RopPlan = 18, // 079 (SafeStockDataPolicy.cs:202); no value for it in the tree: the next free number
                SingleRun = 19, // 079 (SubPPBOMDataPolicy.cs:153); no value for it in the tree: the next free number
                TarGetSupply = 20, // 079 (SODataPolicy.cs:83); no value for it in the tree: the next free number
                View = 21, // 079 (MrpGlobalDataContext.cs:1041); no value for it in the tree: the next free number
                batchPlan = 22, // 079 (AbstractDemandIndDataPolicy.cs:106); no value for it in the tree: the next free number
                realtimePlan = 23, // 079 (GetSubPPBomAddedMtrlPolicy.cs:95); no value for it in the tree: the next free number
            }

            /// <summary>
            /// MRP计算单状态
            /// </summary>
            public enum Enu_MrpCalcBillStatus
            {
                /// <summary>
                /// 未计算
                /// </summary>
                KdReady = 0,
                /// <summary>
                /// 正在计算
                /// </summary>
                KdRunning = 1,
                /// <summary>
                /// 计算失败
                /// </summary>
                KdFailed = 2,
                /// <summary>
                /// 计算成功
                /// </summary>
                KdSuccess = 3,
                // Default of optional parameters in IxbeNo.MFG.Contracts; no value for it is in the tree: the next free number, chosen without evidence.
                D = 4,
            }

            /// <summary>
            ///  MRP计算方式类型
            /// </summary>
            public enum Enu_MrpComputeStyle
            {
                /// <summary>
                /// 走默认方式
                /// </summary>
                KdNone = 0,
                /// <summary>
                /// 通过内存的方式计算
                /// </summary>
                KdComputeInMemory = 1,
                /// <summary>
                /// 通过数据库方式计算
                /// </summary>
                KdComputeInDatabase = 2
            }

            /// <summary>
            /// 表达需求或供应的具体类型
            /// </summary>
            public enum Enu_MrpDSType
            {
                /// <summary>
                /// 毛需求
                /// </summary>
                KdGrossDemand = 'A',
                /// <summary>
                /// 已分配需求  
                /// </summary>
                KdAllocatedDemand = 'B',
                /// <summary>
                /// 安全库存需求
                /// </summary>
                KdSafeStockDemand = 'C',
                /// <summary>
                /// 大于安全库存的库存量
                /// </summary>
                KdInvStockDemand = 'D',
                /// <summary>
                /// 毛供应
                /// </summary>
                KdDSSupply = 'O',
                /// <summary>
                /// 计划订单
                /// </summary>
                KdPLSupply = 'P',
                /// <summary>
                ///  退料单
                /// </summary>
                KdROSupply = 'Q',
                /// <summary>
                /// 小于安全库存的库存量
                /// </summary>
                KdInvStockSupply = 'R'
            }
            /// <summary>
            /// MRP物料的数据策略类型
            /// </summary>
            public enum Enu_MrpDataPolicyType
            {
                /// <summary>
                /// 需求策略
                /// </summary>
                KdDemandPolicy = 0,
                /// <summary>
                /// 供应策略
                /// </summary>
                KdSupplyPolicy = 1,
                /// <summary>
                /// 未知策略
                /// </summary>
                KdUnknownPolicy = 9
            }
            /// <summary>
            /// Long flag word for MRP demand rows. Bits run from 1L up to 16384L, so new flags can
            /// take any higher power of two up to bit 62 without overflow.
            /// </summary>
            [Flags]
            public enum Enu_MrpDemandExtendControl : long
            {
                /// <summary>
                /// ~0L is -1 as a long, so it includes every present and future bit. An equality
                /// test against KdAll holds only when all 64 bits are set.
                /// </summary>
                KdAll = ~0L,
                /// <summary>
                /// Zero means no demand flag is set. This is also the default value of an unset
                /// field.
                /// </summary>
                KdNone = 0L,
                /// <summary>
                /// Independent and relative demand are separate bits, so a row may carry both. The
                /// code does not exclude that.
                /// </summary>
                KdIndependDemand = 1L,
                /// <summary>
                /// Bit 2.
                /// </summary>
                KdRelativeDemand = 2L,
                /// <summary>
                /// Bit 4.
                /// </summary>
                KdIsMerged = 4L,
                /// <summary>
                /// Bit 8.
                /// </summary>
                KdIsInQueue = 8L,
                /// <summary>
                /// Bit 16.
                /// </summary>
                KdIsCompleteCompute = 16L,
                /// <summary>
                /// Bit 32.
                /// </summary>
                KdVirtualDemand = 32L,
                /// <summary>
                /// Bit 64.
                /// </summary>
                KdIsDelayDemand = 64L,
                /// <summary>
                /// Bit 128.
                /// </summary>
                KdIsNeedCalcSubsDemand = 128L,
                /// <summary>
                /// Bit 256.
                /// </summary>
                KdHasSupplySource = 256L,
                /// <summary>
                /// Bit 512.
                /// </summary>
                KdIsCsdSupplyOrg = 512L,
                /// <summary>
                /// Bit 1024. This is the only member with a lower-case prefix. Name-based parsing
                /// with ignoreCase false must match it exactly.
                /// </summary>
                kdIsVirtualTransfer = 1024L,
                /// <summary>
                /// Bit 2048.
                /// </summary>
                KdExistsReserveByManual = 2048L,
                /// <summary>
                /// Bit 4096.
                /// </summary>
                KdExistsSrcReserveLink = 4096L,
                /// <summary>
                /// KdISSkip (8192) and KdISOrderSub (16384) continue the power-of-two sequence.
                /// Adding a flag between existing ones would break values already stored.
                /// </summary>
                KdISSkip = 8192L,
                /// <summary>
                /// Bit 16384, the highest bit in use.
                /// </summary>
                KdISOrderSub = 16384L,
                AcceptPlanOrderVirtUMtrl = 32768L, // 079 (CreateDelayDemandByVirtualMtrl.cs:577); no value for it in the tree: the next free bit
                AcceptVirtUMtrl = 65536L, // 079 (CreateDelayDemandByVirtualMtrl.cs:576); no value for it in the tree: the next free bit
                AllowModifyDemandQty = 131072L, // 079 (MrpNetDataManage.cs:227); no value for it in the tree: the next free bit
                AllowModifyDemandType = 262144L, // 079 (MrpNetDataManage.cs:226); no value for it in the tree: the next free bit
                AutoRule48 = 524288L, // 079 (MrpNetCalcUtil.cs:1357); no value for it in the tree: the next free bit
                BOMExpanded = 1048576L, // 079 (CreateDelayDemandByVirtualMtrl.cs:1240); no value for it in the tree: the next free bit
                BOS_Reserved_Bit11 = 2097152L, // 079 (NetCalcCsdSubsItem.cs:971); no value for it in the tree: the next free bit
                BOS_Reserved_Bit8 = 4194304L, // 079 (NetCalcCsdSubsItem.cs:50); no value for it in the tree: the next free bit
                BaseOnVirtual = 8388608L, // 079 (MrpNetCalcUtil.cs:1366); no value for it in the tree: the next free bit
                CSDSubsMtrl = 16777216L, // 079 (NetCalcLogicUnit.cs:664); no value for it in the tree: the next free bit
                DelayAction = 33554432L, // 079 (MrpDynamicPolicyFactory.cs:148); no value for it in the tree: the next free bit
                Enu_DelayDemand_11 = 67108864L, // 079 (UpdatePLBomData.cs:45); no value for it in the tree: the next free bit
                FixSupMngPolicyMarker = 134217728L, // 079 (CreateNetDemandPolicy.cs:339); no value for it in the tree: the next free bit
                HASREPLACEMARK = 268435456L, // 079 (DemandQueueBuilder.cs:356); no value for it in the tree: the next free bit
                HasParentDemand = 536870912L, // 079 (MrpNetCalcUtil.cs:1549); no value for it in the tree: the next free bit
                HasSupplyOrg = 1073741824L, // 079 (CreateDelayDemandByGrapDemand.cs:526); no value for it in the tree: the next free bit
                HiddenPlanOrderMaker = 2147483648L, // 079 (CreateNetDemandPolicy.cs:777); no value for it in the tree: the next free bit
                InDate = 4294967296L, // 079 (CreateDelayDemandByGrapDemand.cs:386); no value for it in the tree: the next free bit
                IsDemandMaster = 8589934592L, // 079 (AbstractPPBomSubStrategy.cs:1175); no value for it in the tree: the next free bit
                IsSafeDmd = 17179869184L, // 079 (MrpDSDataUtil.cs:528); no value for it in the tree: the next free bit
                IsSubsKeyItem = 34359738368L, // 079 (MrpNetCalcUtil.cs:1351); no value for it in the tree: the next free bit
                MrpDemandExtendControlModified_DelayDemandMainLink = 68719476736L, // 079 (CreateDelayDemandBySubsMtrl.cs:85); no value for it in the tree: the next free bit
                MrpDemandExtendControlModified_DelayDemandModifiedPlanOrderInfo = 137438953472L, // 079 (CreateDelayDemandBySubsMtrl.cs:319); no value for it in the tree: the next free bit
                MrpDemandExtendControlModified_DelayDemandPLanOrdeKeyItem = 274877906944L, // 079 (CreateDelayDemandBySubsMtrl.cs:182); no value for it in the tree: the next free bit
                NoSubMtr = 549755813888L, // 079 (CreateNetDemandPolicy.cs:779); no value for it in the tree: the next free bit
                NonInOrg = 1099511627776L, // 079 (CreateDelayDemandByGrapDemand.cs:355); no value for it in the tree: the next free bit
                Order = 2199023255552L, // 079 (AbstractDemandDataPolicy.cs:360); no value for it in the tree: the next free bit
                PlanToProduce = 4398046511104L, // 079 (MrpNetDataManage.cs:225); no value for it in the tree: the next free bit
                ProMaterialFlag = 8796093022208L, // 079 (MrpDSDataUtil.cs:527); no value for it in the tree: the next free bit
                SpecifiedBom = 17592186044416L, // 079 (MrpNetCalcUtil.cs:1457); no value for it in the tree: the next free bit
                Subs = 35184372088832L, // 079 (CreateDelayDemandByPPBomSub.cs:191); no value for it in the tree: the next free bit
                SupplierTransparencySearch = 70368744177664L, // 079 (AbstractDemandDataPolicy.cs:263); no value for it in the tree: the next free bit
                SupplyAdmin = 140737488355328L, // 079 (SafeStockDataPolicy.cs:117); no value for it in the tree: the next free bit
                SupplyOrg = 281474976710656L, // 079 (AbstractDemandDataPolicy.cs:421); no value for it in the tree: the next free bit
                SupplyOrgIdNotEq = 562949953421312L, // 079 (MrpNetCalcUtil.cs:1124); no value for it in the tree: the next free bit
                VirtualMtrl = 1125899906842624L, // 079 (MrpNetCalcUtil.cs:1552); no value for it in the tree: the next free bit
                VirtualMtrlExpanded = 2251799813685248L, // 079 (CreateDelayDemandByVirtualMtrl.cs:1101); no value for it in the tree: the next free bit
                AccurateReserveLink = 4503599627370496L, // 078 (ReserveLinkService.ExistingLinks.cs:326); value without evidence: the next free bit
                AssignQtyHasToParent = 9007199254740992L, // 078 (ReserveLinkService.ParentDemandQty.cs:71); value without evidence: the next free bit
                BomBuildSrc = 18014398509481984L, // 078 (ReserveLinkService.MrpLinkData.cs:261); value without evidence: the next free bit
                CsdFormulaSubs = 36028797018963968L, // 078 (MrpDSDataService.cs:833); value without evidence: the next free bit
                IsFixScrapAtPoOrHistory = 72057594037927936L, // 078 (ReserveLinkService.GetOrCreateLinks.cs:412); value without evidence: the next free bit
                NoSupplyOneself = 144115188075855872L, // 078 (MrpDSDataService.cs:1479); value without evidence: the next free bit
                ReserveSrcPHSource = 288230376151711744L, // 078 (ReserveLinkService.MrpLinkData.cs:285); value without evidence: the next free bit
            }
            /// <summary>
            /// MRP日志种类的枚举
            /// </summary>
            public enum Enu_MrpLogClass
            {
                /// <summary>
                /// 系统信息类
                /// </summary>
                KdSystemInfo = 1,
                /// <summary>
                /// BOM预校验信息
                /// </summary>
                KdBomIntegrityCheckInfo = 2,
                /// <summary>
                /// 低层码预校验信息
                /// </summary>
                KdLowestBomCodeCheckInfo = 3,
                /// <summary>
                /// 需求计算异常类日志
                /// </summary>
                KdExcptionInfo = 4,
                /// <summary>
                /// 独立需求源单构建日志明细
                /// </summary>
                KdIndDemandBillInfo = 5,
                /// <summary>
                /// 需求单构建日志明细
                /// </summary>
                KdDemandBillInfo = 6,
                /// <summary>
                /// 需求一供应计算构建日志明细
                /// </summary>
                KdSupplyDemandInfo = 7,
                /// <summary>
                /// 计划订单计算构建日志明细
                /// </summary>
                KdPlanOrderInfo = 8,

                /// <summary>
                /// mrp转换来的单据信息
                /// </summary>
                KdTargetBillInto = 9,

                /// <summary>
                /// MRP需求单据计算日志
                /// </summary>
                KdRequirementOrderInfo = 0,
                /// <summary>
                /// mrp转换来的单据信息
                ///  </summary>
                kdMtoInvConvertInfo = 10,
                // Default of optional parameters in IxbeNo.MFG.Contracts; no value for it is in the tree: the next free number, chosen without evidence.
                MRP_Normal = 11,
                AllMrpLog = 12, // 079 (SODataPolicy.cs:199); no value for it in the tree: the next free number
                BomView = 13, // 079 (InitializeLogicUnit.cs:111); no value for it in the tree: the next free number
                Cal = 14, // 079 (InitializeLogicUnit.cs:163); no value for it in the tree: the next free number
                CreateOptimizeArithmeticUnit = 15, // 079 (MrpModelUtil.cs:246); no value for it in the tree: the next free number
                DataQuality = 16, // 079 (NetCalcLogicUnit.cs:866); no value for it in the tree: the next free number
                Demand = 17, // 079 (WORDataPolicy.cs:345); no value for it in the tree: the next free number
                Error = 18, // 079 (InitializeLogicUnit.cs:64); no value for it in the tree: the next free number
                FatalErrorClass = 19, // 079 (CreateNetDemandPolicy.cs:1530); no value for it in the tree: the next free number
                GenerateOrder = 20, // 079 (CompleteMrpLogicUnit.cs:73); no value for it in the tree: the next free number
                HeadClass_01 = 21, // 079 (AbstractPPBomSubStrategy.cs:1513); no value for it in the tree: the next free number
                Hint = 22, // 079 (CreateDelayDemandByGrapDemand.cs:563); no value for it in the tree: the next free number
                Information = 23, // 079 (AbstractDemandDataPolicy.cs:527); no value for it in the tree: the next free number
                MatchingResult = 24, // 079 (CompleteMrpLogicUnit.cs:70); no value for it in the tree: the next free number
                MaterialResult = 25, // 079 (CompleteMrpLogicUnit.cs:1489); no value for it in the tree: the next free number
                Message = 26, // 079 (CreateNetDemandPolicy.cs:506); no value for it in the tree: the next free number
                MrpAndPlanOrder = 27, // 079 (MrpCommonPolicy.cs:65); no value for it in the tree: the next free number
                MrpCalcTotalLog = 28, // 079 (AbstractSusDemandStrategy.cs:190); no value for it in the tree: the next free number
                MrpCompLog = 29, // 079 (AtoWriteOffPolicy.cs:131); no value for it in the tree: the next free number
                NonCalc = 30, // 079 (WORDataPolicy.cs:340); no value for it in the tree: the next free number
                Normal = 31, // 079 (TakeSnapshotMrpLogicUnit.cs:153); no value for it in the tree: the next free number
                OperationProgress = 32, // 079 (NetCalcLogicUnit.cs:196); no value for it in the tree: the next free number
                PLN_Mrp_Process = 33, // 079 (MrpLogUtil.cs:21); no value for it in the tree: the next free number
                Progress = 34, // 079 (DeleteROPolicy.cs:342); no value for it in the tree: the next free number
                ROP = 35, // 079 (CreateROPNetDemandPolicy.cs:56); no value for it in the tree: the next free number
                Record = 36, // 079 (DemandQueueBuilder.cs:1121); no value for it in the tree: the next free number
                SimMrpExceptionLog = 37, // 079 (SimMrpCompleteMrpLogicUnit.cs:356); no value for it in the tree: the next free number
                Supply = 38, // 079 (AbstractSupplyDataPolicy.cs:244); no value for it in the tree: the next free number
                SysInfoClass = 39, // 079 (PODataPolicy.cs:95); no value for it in the tree: the next free number
                SystemLog = 40, // 079 (MrpDSDataUtil.cs:150); no value for it in the tree: the next free number
                TrixAdjustData = 41, // 079 (MrpAdjustUtil.cs:438); no value for it in the tree: the next free number
                Warning = 42, // 079 (AbstractDemandDataPolicy.cs:311); no value for it in the tree: the next free number
                YWRZ = 43, // 079 (ReleaseOrderLogicUnit.cs:236); no value for it in the tree: the next free number
                ZDRZ = 44, // 079 (ReleaseOrderLogicUnit.cs:359); no value for it in the tree: the next free number
                可见日志 = 45, // 079 (MrpNetCalcUtil.cs:1139); no value for it in the tree: the next free number
                Data = 46, // 079 (DeletePLPolicy.cs:440); no value for it in the tree: the next free number
            }

            /// <summary>
            /// Log detail codes are stored as characters. Upper-case letters 'A'–'Z' are 65–90,
            /// lower-case 'a'–'z' are 97–122, and the digits '1'–'3' are 49–51. Because storage may
            /// be case-sensitive, 'A' and 'a' are distinct codes.
            /// </summary>
            public enum Enu_MrpLogDetailClass
            {
                /// <summary>
                /// mrp-B计算需求-独立订单类日志
                /// </summary>
                KdCalcIndSoInfo = 'A',
                /// <summary>
                /// mrp-B计算需求-独立合同类日志
                /// </summary>
                KdCalcIndFoInfo = 'B',
                /// <summary>
                /// mrp-B计算需求-独立订单类日志
                /// </summary>
                KdCalcIndMoInfo = 'C',
                /// <summary>
                /// mrp-B计算需求-生产BOM类日志
                /// </summary>
                KdCalcDemPPBomInfo = 'D',
                /// <summary>
                /// mrp-B计算需求-委外BOM类日志
                /// </summary>
                KdCalcDemSubPPBomInfo = 'E',
                /// <summary>
                /// mrp-B计算需求-生产领料类日志
                /// </summary>
                KdCalcDemPL = 'F',
                /// <summary>
                /// mrp-B计算需求-委外领退类日志
                /// </summary>
                KdCalcDemRO = 'G',
                /// <summary>
                /// mrp-B计算需求-生产补料类日志
                /// </summary>
                KdCalcDemPrdFM = 'H',
                /// <summary>
                /// mrp-B计算需求-委外补料类日志
                /// </summary>
                KdCalcDemSubFM = 'I',
                /// <summary>
                /// mrp-B计算需求-生产退料类日志
                /// </summary>
                KdCalcDemPrdRM = 'J',
                /// <summary>
                /// mrp-B计算需求-委外退料类日志
                /// </summary>
                KdCalcDemSubRM = 'K',
                /// <summary>
                /// mrp-B计算需求-超领类日志
                /// </summary>
                KdCalcDemOOS = 'L',
                /// <summary>
                /// mrp-B计算需求-安全库存类日志
                /// </summary>
                KdCalcDemSafeStock = 'M',
                /// <summary>
                /// mrp-B计算需求-负库存量类日志
                /// </summary>
                KdCalcDemMinusStock = 'N',
                /// <summary>
                /// mrp-B计算需求-调拨单类日志
                /// </summary>
                KdCalcDemTD = 'O',
                /// <summary>
                /// mrp-B计算需求-转换单类日志
                /// </summary>
                KdCalcDemTO = 'P',
                /// <summary>
                /// BOM预校验日志
                /// </summary>
                KdBomIntegrityCheckInfo = 'Q',
                /// <summary>
                /// 低层码预校验类日志
                /// </summary>
                KdLowestBomCodeCheckInfo = 'R',
                /// <summary>
                /// MRP系统级报错类日志
                /// </summary>
                KdSystemInfo = 'S',
                /// <summary>
                /// MRP的区域参数校验
                /// </summary>
                KdPlanAreaCheckInfo = 'T',
                /// <summary>
                /// 生成计划订单类日志
                /// </summary>
                KdGerneratePlInfo = 'U',
                /// <summary>
                /// 下达计内计划订单的采购申请单
                /// </summary>
                KdReleasePrInfo = 'V',
                /// <summary>
                ///  下达/转换计内计划订单的生产申请单
                /// </summary>
                KdReleaseReProductMoInfo = 'W',
                /// <summary>
                /// 下达/转换计外计划订单的生产订单
                /// </summary>
                KdReleaseMoInfo = 'X',
                /// <summary>
                /// 反下达计划订单，将生产订单/生产申请单等供应类单据更改未关闭
                /// </summary>
                KdUnReleasePlInfo = 'Y',
                /// <summary>
                /// 异常处理的日志
                /// </summary>
                KdExcptionInfo = 'Z',
                /// <summary>
                /// 供应计算--现有库存
                /// </summary>
                KdCalcSupplyInv = 'a',
                /// <summary>
                ///计算供应-生产订单
                /// </summary>
                KdCalcSupplyMO = 'b',
                /// <summary>
                /// 供应计算-委外订单
                /// </summary>
                KdCalcSupplySubcon = 'c',
                /// <summary>
                ///计算供应-采购申请单
                /// </summary>
                KdCalcSupplyPO = 'd',
                /// <summary>
                /// 供应计算-采购申请单
                /// </summary>
                KdCalcSupplyPR = 'e',
                /// <summary>
                /// 供应计算-现有计划订单
                /// </summary>
                KdCalcSupplyOIS = 'f',
                /// <summary>
                /// 供应计算-计划订单
                /// </summary>
                KdCalcSupplyPL = 'g',
                /// <summary>
                /// 供应计算-委外退料
                /// </summary>
                KdCalcSupplyRO = 'h',
                /// <summary>
                /// 供应计算-生产BOM
                /// </summary>
                KdCalcSupplyPLBOM = 'i',
                /// <summary>
                /// 供应计算-副产品欠库存
                /// </summary>
                KdCalcSupplyPLCOBY = 'j',
                /// <summary>
                /// 供应计算-生产BOM
                /// </summary>
                KdCalcSupplyPPBOM = 'k',
                /// <summary>
                /// 供应计算-委外BOM计划
                /// </summary>
                KdCalcSupplySubPPBOM = 'l',
                /// <summary>
                /// 供应计算-调拨单欠库存单
                /// </summary>
                KdCalcSupplyTD = 'm',
                /// <summary>
                /// 供应计算-转换单欠库存单
                /// </summary>
                KdCalcSupplyTI = 'n',
                /// <summary>
                /// mrp计算-需求计划区域初始化日志
                /// </summary>
                KdPlanAreaSysInfo = 'o',
                /// <summary>
                /// mrp计算-生成逆向计划订单日志
                /// </summary>
                KdGernerateROInfo = 'y',

                /// <summary>
                /// mrp-B计算需求-退料计划类日志
                /// </summary>
                KdCalcDemRemPPbom = 'p',
                /// <summary>
                /// 供应计算-间接独立需求计划订单转需求计划订单
                /// </summary>
                kdCalSupplyRemIndRP = 'q',
                /// <summary>
                /// 供应计算-间接混合流计划订单转需求计划订单
                /// </summary>
                kdCalSupplyRemMixFP = 'r',
                /// <summary>
                /// 供应计算-间接产供销计划订单转需求计划订单
                /// </summary>
                kdCalSupplyRemprdSP = 't',
                /// <summary>
                /// mrp-计算需求-需求计划子件退料单据
                /// </summary>
                KdCalcDemWOR = 'u',
                /// <summary>
                /// 独立需求源单为调拨申请的需求
                /// </summary>
                KdCalcDemTFA = 'v',
                /// <summary>
                /// mrp-B计算需求-其他出库申请单类日志
                /// </summary>
                KdCalcDemOSA = 'w',
                /// <summary>
                ///  需求计划计算-独立需求-委外日计划毛需求
                /// </summary>
                KdCalcDemECS = 'x',
                /// <summary>
                ///  实时MRP模拟的独立需求的日志明细
                /// </summary>
                KdCalcIndSimInfo = 'z',
                /// <summary>
                ///  mrp转换来的单据信息
                /// </summary>
                kdMtoInvConvertInfo = '1',
                /// <summary>
                /// 清除生产订单计算的日志明细
                /// </summary>
                KdDeletePlInfo = '2',
                /// <summary>
                /// 清除生产退料单计算的日志明细
                /// </summary>
                KdDeleteROInfo = '3',
                // Default of optional parameters in IxbeNo.MFG.Contracts; no value for it is in the tree: the next free number, chosen without evidence.
                DebugLog = (char)123,
                AddAndMinus = 123, // 079 (InitializeLogicUnit.cs:163); no value for it in the tree: the next free number
                AllMrpDetailLog = 124, // 079 (SODataPolicy.cs:199); no value for it in the tree: the next free number
                BomInvalid = 125, // 079 (AbstractDemandDataPolicy.cs:311); no value for it in the tree: the next free number
                CalBill_CreateOptimizeArithmeticError_ComputeFailMsg = 128, // 079 (MrpModelUtil.cs:246); no value for it in the tree: the next free number
                CustomBill = 129, // 079 (DefaultDataPolicy.cs:47); no value for it in the tree: the next free number
                DelInfo = 130, // 079 (TakeSnapshotMrpLogicUnit.cs:683); no value for it in the tree: the next free number
                DeleteROPolicy = 131, // 079 (DeleteROPolicy.cs:343); no value for it in the tree: the next free number
                DemandReplaceNested = 132, // 079 (DemandQueueBuilder.cs:1121); no value for it in the tree: the next free number
                DetailClass_83 = 133, // 079 (AbstractPPBomSubStrategy.cs:1513); no value for it in the tree: the next free number
                ExistingMftOrder = 134, // 079 (AbstractDemandDataPolicy.cs:532); no value for it in the tree: the next free number
                ExistingPlanOrder = 135, // 079 (AbstractDemandDataPolicy.cs:530); no value for it in the tree: the next free number
                ExistingPurOrder = 136, // 079 (AbstractDemandDataPolicy.cs:533); no value for it in the tree: the next free number
                ExistingPurRequest = 137, // 079 (AbstractDemandDataPolicy.cs:531); no value for it in the tree: the next free number
                FailToGeneratePlanOrder = 139, // 079 (CreateNetDemandPolicy.cs:1530); no value for it in the tree: the next free number
                GenerateAlanOrderMainMaterialMessage = 140, // 079 (CreateNetDemandPolicy.cs:506); no value for it in the tree: the next free number
                Generate_InterOrgReqOrder = 141, // 079 (CompleteMrpLogicUnit.cs:74); no value for it in the tree: the next free number
                Generate_PlanOrder = 142, // 079 (CompleteMrpLogicUnit.cs:71); no value for it in the tree: the next free number
                InvalidBOM = 144, // 079 (CreateDelayDemandByGrapDemand.cs:563); no value for it in the tree: the next free number
                LackInfo = 145, // 079 (AbstractSusDemandStrategy.cs:190); no value for it in the tree: the next free number
                MatchAtoScheme = 146, // 079 (AtoWriteOffPolicy.cs:131); no value for it in the tree: the next free number
                MaterialNotFindLowestBomcode_107 = 147, // 079 (MrpCommonPolicy.cs:65); no value for it in the tree: the next free number
                Material_Forecast_RequireCount = 148, // 079 (CompleteMrpLogicUnit.cs:1498); no value for it in the tree: the next free number
                Material_InventorySafe_RequireCount = 149, // 079 (CompleteMrpLogicUnit.cs:1500); no value for it in the tree: the next free number
                Material_MO_RequireCount = 150, // 079 (CompleteMrpLogicUnit.cs:1499); no value for it in the tree: the next free number
                Material_SO_RequireCount = 151, // 079 (CompleteMrpLogicUnit.cs:1497); no value for it in the tree: the next free number
                MftPlanCalcDetailLog = 152, // 079 (SODataPolicy.cs:56); no value for it in the tree: the next free number
                MrpCalcCheckPoint = 155, // 079 (NetCalcLogicUnit.cs:196); no value for it in the tree: the next free number
                MrpCalcCheckPointNotActiveBom = 156, // 079 (NetCalcLogicUnit.cs:866); no value for it in the tree: the next free number
                MrpCalcCheckPointPlanArea = 157, // 079 (NetCalcLogicUnit.cs:204); no value for it in the tree: the next free number
                MrpLogDetailClass_Supply_REMLinePlan = 159, // 079 (REMProdSubDayPlanDataPolicy.cs:18); no value for it in the tree: the next free number
                MrpModel_MrpErrorInfo2 = 161, // 079 (WORDataPolicy.cs:184); no value for it in the tree: the next free number
                MrpMsgDetailLog = 162, // 079 (MrpDSDataUtil.cs:150); no value for it in the tree: the next free number
                NestDownLLc = 163, // 079 (InitializeLogicUnit.cs:111); no value for it in the tree: the next free number
                NoParticipateSimMrp = 164, // 079 (SimMrpCompleteMrpLogicUnit.cs:356); no value for it in the tree: the next free number
                NoRopReOrderInfo = 165, // 079 (CreateROPNetDemandPolicy.cs:56); no value for it in the tree: the next free number
                OtherInfo = 166, // 079 (TakeSnapshotMrpLogicUnit.cs:153); no value for it in the tree: the next free number
                Others = 168, // 079 (InitializeLogicUnit.cs:64); no value for it in the tree: the next free number
                PLN_Mrp_3 = 171, // 079 (MrpLogUtil.cs:21); no value for it in the tree: the next free number
                ReleaseResultSavingProgress = 177, // 079 (MrpAdjustUtil.cs:438); no value for it in the tree: the next free number
                SJQRKCCDJXZDRZ = 180, // 079 (ReleaseOrderLogicUnit.cs:359); no value for it in the tree: the next free number
                SO_ORDERLINE = 181, // 079 (ReserveBillDataPolicy.cs:36); no value for it in the tree: the next free number
                ShowWarnMes = 182, // 079 (TakeSnapshotMrpLogicUnit.cs:387); no value for it in the tree: the next free number
                SubExConsumeDetailLog = 184, // 079 (SUBExConsumeDataPolicy.cs:43); no value for it in the tree: the next free number
                SupplyDefInfoClass = 187, // 079 (PODataPolicy.cs:95); no value for it in the tree: the next free number
                Supply_CustomData = 195, // 079 (DefaultDataPolicy.cs:30); no value for it in the tree: the next free number
                TargetForm_Control = 199, // 079 (RopMtrlSafeStockDataPolicy.cs:25); no value for it in the tree: the next free number
                WORDataPolicy_FORECAST = 201, // 079 (WORDataPolicy.cs:328); no value for it in the tree: the next free number
                WORDataPolicy_PURORDER = 202, // 079 (WORDataPolicy.cs:343); no value for it in the tree: the next free number
                WORDataPolicy_REQU = 203, // 079 (WORDataPolicy.cs:338); no value for it in the tree: the next free number
                WORDataPolicy_SaleOrder = 204, // 079 (WORDataPolicy.cs:333); no value for it in the tree: the next free number
                WORDataPolicy_WOR = 205, // 079 (WORDataPolicy.cs:322); no value for it in the tree: the next free number
                YWRZZDTFCGSQD = 206, // 079 (ReleaseOrderLogicUnit.cs:236); no value for it in the tree: the next free number
                YWRZZDTFSBJHDD = 207, // 079 (ReleaseOrderLogicUnit.cs:254); no value for it in the tree: the next free number
                YWRZZDTFSCDD = 208, // 079 (ReleaseOrderLogicUnit.cs:246); no value for it in the tree: the next free number
                YWRZZDTFWWDD = 209, // 079 (ReleaseOrderLogicUnit.cs:241); no value for it in the tree: the next free number
                物料需求供应运算过程_未知异常 = 210, // 079 (MrpNetCalcUtil.cs:1140); no value for it in the tree: the next free number
                RemoveOrder = 211, // 079 (DeletePLPolicy.cs:440); no value for it in the tree: the next free number
                ERROREND = (char)212, // 078 (MrpComputeService.cs:208); value without evidence: the next free number
                Error_000083 = (char)213, // 078 (MrpDSDataService.cs:1312); value without evidence: the next free number
                LogPPBOM = (char)214, // 078 (MrpLogToDbService.cs:658); value without evidence: the next free number
                LogREQ = (char)215, // 078 (MrpLogToDbService.cs:661); value without evidence: the next free number
                LogSUBREQ = (char)216, // 078 (MrpLogToDbService.cs:664); value without evidence: the next free number
            }

            /// <summary>
            /// Material flags in a long, using bits 1 through 64. KdAll is -1L and includes every
            /// bit.
            /// </summary>
            [Flags]
            public enum Enu_MrpMaterialExtendControl : long
            {
                /// <summary>
                /// 所有属性
                /// </summary>
                KdAll = ~0L,
                /// <summary>
                /// 初始化状态，即所有状态为否
                /// </summary>
                KdNone = 0L,
                /// <summary>
                /// 独立需求物料，即源需求
                /// </summary>
                KdIndependDemand = 1L,
                /// <summary>
                /// 有源需求的需求，即间接需求
                /// </summary>
                KdRelativeDemand = 2L,
                /// <summary>
                /// 是替代料
                /// </summary>
                KdIsSubsItem = 4L,
                /// <summary>
                /// 主料
                /// </summary>
                KdIsSubsKeyItem = 8L,
                /// <summary>
                /// 物料是否计算满足，如果完成计算只有在反建单据的时候才能删除。
                /// </summary>
                KdIsCompleteCompute = 16L,
                /// <summary>
                /// 是需求物料
                /// </summary>
                KdIsDemandMtrl = 32L,
                /// <summary>
                /// 是供应物料
                /// </summary>
                KdIsSupplyMtrl = 64L,
                MTLGENATTR_ISDEMANDORG = 128L, // 079 (AbstractMaterialDataPolicy.cs:224); no value for it in the tree: the next free bit
                MTLGENATTR_ISSUPPLYORG = 256L, // 079 (AbstractMaterialDataPolicy.cs:230); no value for it in the tree: the next free bit
                PLANMATERIALATTR_WITHPLAN = 512L, // 079 (AbstractMaterialDataPolicy.cs:130); no value for it in the tree: the next free bit
            }
            /// <summary>
            /// This enum carries no [Flags] attribute, but its values 1 and 2 are distinct bits.
            /// Combined values such as 3 still round-trip as numbers, though ToString prints them
            /// as digits rather than names.
            /// </summary>
            public enum Enu_MrpPlanOrderControl:long
            {
                /// <summary>
                /// Zero means the plan order is neither adjusted nor has a reverse order created.
                /// </summary>
                KdNone = 0L,
                /// <summary>
                /// 是否已经计划调整
                /// </summary>
                KdIsBeAdjusted=1L,
                /// <summary>
                /// 是否已经生成了逆向UM
                /// </summary>
                KdIsROPCreate=2L,
                DemandConVerted = 4L, // 079 (CreateROPNetDemandPolicy.cs:170); no value for it in the tree: the next free bit
                Enu_IsBatchAdjust_1 = 8L, // 079 (DemandBatchAdjustPolicy.cs:100); no value for it in the tree: the next free bit
                Enu_IsCanBeMerged = 16L, // 079 (CreateMrpResultPolicy.cs:99); no value for it in the tree: the next free bit
                Enu_IsSumSameMrpPlOrder_2 = 32L, // 079 (DemandBatchAdjustPolicy.cs:105); no value for it in the tree: the next free bit
                ErrorStrategy = 64L, // 079 (AbstractBatchAdjust.cs:91); no value for it in the tree: the next free bit
                RopVirtual = 128L, // 079 (DefaultNetCalc.cs:1293); no value for it in the tree: the next free bit
            }

            /// <summary>
            /// MRP供应单据的附属属性类型
            /// </summary>
            [Flags]
            public enum Enu_MrpSupplyExtendControl : long
            {
                /// <summary>
                /// Supply flags. KdAll is -1L and includes all bits.
                /// </summary>
                KdAll = ~0L,
                /// <summary>
                /// Zero means no supply flag is set.
                /// </summary>
                KdNone = 0L,
                /// <summary>
                /// Bit 1.
                /// </summary>
                KdIsAheadSupply = 1L,
                /// <summary>
                /// Bit 2.
                /// </summary>
                KdIsDelaySupply = 2L,
                /// <summary>
                /// Bit 4, which both composite masks include.
                /// </summary>
                KdIsSubsSupply = 4L,
                /// <summary>
                /// Composite mask, 1 | 4 = 5. A test such as (x &amp; KdAheadSupplyAll) ==
                /// KdAheadSupplyAll holds only when both the ahead and the substitute bits are set.
                /// A nonzero test holds when either one is set.
                /// </summary>
                KdAheadSupplyAll = KdIsAheadSupply | KdIsSubsSupply,
                /// <summary>
                /// Composite mask, 2 | 4 = 6. KdIsSubsSupply is shared with KdAheadSupplyAll, so a
                /// substitute supply matches both masks when tested with a nonzero check.
                /// </summary>
                KdDelaySupplyAll = KdIsDelaySupply | KdIsSubsSupply,
                /// <summary>
                /// 0x20 is 32. Bits 8 and 16 are unused here, so this flag does not overlap either
                /// composite mask.
                /// </summary>
                KdIsDSOrgSupply = 0x20L,
                BOS_Reserved_Bit3 = 64L, // 079 (NetCalcCsdSubsItem.cs:230); no value for it in the tree: the next free bit
                Enu_None_0 = 128L, // 079 (DemandBatchAdjustPolicy.cs:161); no value for it in the tree: the next free bit
            }


            /// <summary>
            /// MRP向导运行的计算方式
            /// </summary>
            public enum Enu_MrpWizardComputeStyle
            {
                /// <summary>
                /// 没有运行计算
                /// </summary>
                KdNone = 0,
                /// <summary>
                /// 单单位计算
                /// </summary>
                KdDirectly = 1,
                /// <summary>
                /// 分批计算
                /// </summary>
                KdDispatched = 2
            }

            /// <summary>
            /// 采购申请合并方式
            /// </summary>
            public enum Enu_POQMergeType
            {
                // 合并到计划开始日期
                KdMergToFirstDay = 1,
                // 合并到所有需求的最早需求日
                KdMergToFirstDemand = 2,
                // 合并到所有需求的开始范围内
                KdMergToStartDay = 3,
            };

            /// <summary>
            /// 采购申请的下达状态
            /// </summary>
            public enum Enu_POReleaseStatus
            {
                /// <summary>
                /// 默认值，表示这种需求不是采购申请
                /// </summary>
                KdNone = 0,
                /// <summary>
                /// 保存时采购申请的下达状态类型
                /// </summary>
                KdNew = 1,
                /// <summary>
                /// 审核时采购申请的下达状态类型
                /// </summary>
                KdApprove = 2
            }


            /// <summary>
            /// MRP计算的计划模式
            /// </summary>
            public enum Enu_PlanModel
            {
                /// <summary>
                /// 初始化状态
                /// </summary>
                KdNone = 0,
                /// <summary>
                /// 按组织计算
                /// </summary>
                KdCooperatePlan = 1,
                /// <summary>
                /// 按计划员计算
                /// </summary>
                KdCentralPlan = 2,
                PlanByProduct = 3, // 079 (MrpNetCalcUtil.cs:1446); no value for it in the tree: the next free number
            }

            /// <summary>
            /// 预留关系可解除预留的类型
            /// </summary>
            public enum Enu_ReserveLinkFreeType
            {
                /// <summary>
                /// 没有
                /// </summary>
                KdNone = 0,
                /// <summary>
                /// 弱关系和非手工创建的强制关系
                /// </summary>
                KdFreeAllExceptManual = 1,
                /// <summary>
                /// 弱关系和强关系
                /// </summary>
                KdFreeAllWeaked = 2,
                /// <summary>
                /// 手工创建的强制关系
                /// </summary>
                KdFreeNothing = 3,
                DeleteForBigMRP = 4, // 079 (DeleteReserveLinkPolicy.cs:35); no value for it in the tree: the next free number
                Free = 5, // 079 (GetDSBySelBillPolicy.cs:37); no value for it in the tree: the next free number
                NoLink = 6, // 079 (WORDataPolicy.cs:416); no value for it in the tree: the next free number
                NoLinkPart = 7, // 079 (WORDataPolicy.cs:417); no value for it in the tree: the next free number
            }

            /// <summary>
            /// 模拟MRP时需求单据类型
            /// </summary>
            public enum Enu_SimuMrpDemandType
            {
                /// <summary>
                /// 计划员创建的独立需求
                /// </summary>
                A = 0,
                /// <summary>
                /// 生产订单（M2）间接需求
                /// </summary>
                B = 1,
                /// <summary>
                /// 需求计划（M2）间接需求
                /// </summary>
                C = 2
            }

            /// <summary>
            /// 计划订单的优先级
            /// </summary>
            public enum Enu_SupplyBillPriority
            {
                /// <summary>
                /// Priorities are stored as character codes. 'c' is 99, 'Z' 90, 'Y' 89, 'X' 88, 'W'
                /// 87, 'P' 80, '&lt;' 60, '2' 50, 30, '\x0019' 25, '\x0014' 20 and '\n' 10.
                /// Ordering by these numbers puts KdInvSupply highest and KdTISupply lowest above
                /// KdNone.
                /// </summary>
                KdNone = 0,
                /// <summary>
                /// 现有库存
                /// </summary>
                KdInvSupply = 'c',
                /// <summary>
                /// 生产订单
                /// </summary>
                KdMOSupply = 'Z',
                /// <summary>
                /// 委外订单
                /// </summary>
                KdSubSupply = 'P',
                /// <summary>
                /// 采购订单
                /// </summary>
                KdPOSupply = '<',
                /// <summary>
                /// 采购申请单
                /// </summary>
                KdPRSupply = '2',
                /// <summary>
                /// 计划订单
                /// </summary>
                KdPLSupply = 30,
                /// <summary>
                /// 退料单
                /// </summary>
                KdROSupply = '\x0019',
                /// <summary>
                /// 计划外生产订单
                /// </summary>
                KdMCSupply = '\x0014',
                /// <summary>
                /// 转换单
                /// </summary>
                KdTISupply = '\n',
                /// <summary>
                /// 需求订单
                /// </summary>
                KdRequireOrder = 30,
                /// <summary>
                /// 独立需求计划
                /// </summary>
                kdREMIndepenReqPlan = 'W',
                /// <summary>
                /// 混合流程计划
                /// </summary>
                kdREMMixedFlowPlan = 'X',
                /// <summary>
                /// 生产委外日计划
                /// </summary>
                kdREMProdSubDayPlan = 'Y'
            }
            /// <summary>
            /// 供应单据计算排序类型
            /// </summary>
            public enum Enu_SupplyOrder
            {
                /// <summary>
                /// 无优先级
                /// </summary>
                KdNone = 0,
                /// <summary>
                /// 按日期优先
                /// </summary>
                KdForDatePriority = 1,
                /// <summary>
                /// 按单据优先
                /// </summary>
                KdForBillPriority = 2,
                ET = 3, // 079 (MrpDSDataUtil.cs:272); no value for it in the tree: the next free number
                FirstOut = 4, // 079 (DefaultNetCalc.cs:1016); no value for it in the tree: the next free number
            }

            /// <summary>
            /// 供应单据来源类型，如：PUR_PO欠料类型、SD_FHZ欠料类型
            /// </summary>
            public enum Enu_SupplySourceType
            {
                /// <summary>
                /// 无来源
                /// </summary>
                KdNone = 0,
                /// <summary>
                /// 采购申请单
                /// </summary>
                KdPR = 1,
                /// <summary>
                /// 采购订单
                /// </summary>
                KdPO = 2,
                /// <summary>
                /// 委外订单
                /// </summary>
                KdSubReqOrder = 3,
                /// <summary>
                /// 生产订单
                /// </summary>
                KdMO = 4,
                /// <summary>
                /// 计划订单
                /// </summary>
                KdPL = 5,
                /// <summary>
                /// 其他入库单
                /// </summary>
                KdStkMisCellaneous = 6,
                /// <summary>
                /// 调拨入库
                /// </summary>
                KdStkTransferIn = 7,
                /// <summary>
                /// KdRequireOrder here is 8. The equally named member in Enu_SupplyBillPriority is
                /// 30, so the two enums cannot be cast into each other by value.
                /// </summary>
                KdRequireOrder = 8,
                /// <summary>
                /// 直接调拨申请单
                /// </summary>
                KdTransferDirect = 9,
                /// <summary>
                /// 独立需求计划
                /// </summary>
                kdREMIndepenReqPlan = 10,
                /// <summary>
                /// 混合流程计划
                /// </summary>
                kdREMMixedFlowPlan = 11,
                /// <summary>
                /// 生产委外日计划
                /// </summary>
                kdREMProdSubDayPlan = 12,
                RequestSupply = 13, // 078 (SupplyDemandStateRptService.ServiceMethods.cs:86); value without evidence: the next free number
                TransferInOut = 14, // 078 (PlanSchemaService.cs:148); value without evidence: the next free number
                UrgentRequirementPlan = 15, // 078 (PlanSchemaService.cs:136); value without evidence: the next free number
            }
        }


        /// <summary>
        /// Enums for MRP exception messages and their adjustment.
        /// </summary>
        public class PLN_MrpException
        {
            /// <summary>
            /// Adjustment codes of a cancelled supply, all or part of it (the values of
            /// Enu_MrpAdjustType.KdAllCancel / KdPartCancel; 022 MFGReportUtil compares them as two digits).
            /// </summary>
            public const int CancelAll = (int)Enu_MrpAdjustType.KdAllCancel;
            public const int CancelPart = (int)Enu_MrpAdjustType.KdPartCancel;

            /// <summary>
            /// MRP调整菜单
            /// </summary>
            public enum Enu_MrpAdjustMenu
            {
                /// <summary>
                /// KdNone and KdCancel below both hold 0. A stored 0 cannot tell them apart, and
                /// Enum.ToString may return either name.
                /// </summary>
                KdNone = 0,
                /// <summary>
                /// 推迟菜单
                /// </summary>
                KdDelay = 1,
                /// <summary>
                /// 提前菜单
                /// </summary>
                KdAhead = 2,
                /// <summary>
                /// 取消菜单
                /// </summary>
                KdCancel = 0,
            }


            /// <summary>
            /// MRP的调整类型
            /// </summary>
            public enum Enu_MrpAdjustType
            {
                /// <summary>
                /// Adjust codes are grouped by tens: 10–11 ahead, 15–16 delay, 20–21 cancel. A
                /// range check on these bands relies on keeping new codes inside the matching band.
                /// </summary>
                KdNone = 0,
                /// <summary>
                /// 部分需求单据提前
                /// </summary>
                KdPartAhead = 10,
                /// <summary>
                /// 需求单据完全提前
                /// </summary>
                KdAllAhead = 11,
                /// <summary>
                /// 需求单据完全推迟
                /// </summary>
                KdAllDelay = 15,
                /// <summary>
                /// 需求单据部分推迟
                ///  </summary>
                KdPartDelay = 16,
                /// <summary>
                /// 需求单据取消
                /// </summary>
                KdAllCancel = 20,
                /// <summary>
                /// 需求单据部分取消
                /// </summary>
                KdPartCancel = 21,
                CancelSupply = 22, // 079 (MrpAdjustUtil.cs:602); no value for it in the tree: the next free number
                DelayFinish = 23, // 079 (MrpAdjustUtil.cs:1000); no value for it in the tree: the next free number
                DelayStart = 24, // 079 (MrpAdjustUtil.cs:1085); no value for it in the tree: the next free number
                NoDataException = 25, // 079 (MrpAdjustUtil.cs:1522); no value for it in the tree: the next free number
                RemindFinish = 26, // 079 (MrpAdjustUtil.cs:1495); no value for it in the tree: the next free number
                RemindStart = 27, // 079 (MrpAdjustUtil.cs:1084); no value for it in the tree: the next free number
                StockInSupply = 28, // 079 (MrpAdjustUtil.cs:115); no value for it in the tree: the next free number
                Modify = 29, // 078 (PlanPlatForm/PlanPlatForgaldeRo.cs:738); value without evidence: the next free number
                Release = 30, // 078 (PlanPlatForm/PlanPlatForgaldeRo.cs:735); value without evidence: the next free number
            }


            /// <summary>
            /// MRP异常信息代码
            /// </summary>
            public enum Enu_MrpExceptionCode
            {
                /// <summary>
                /// 代码初始化
                /// </summary>
                KdNone = 0,

                /// <summary>
                /// 最晚开始日期延误
                /// </summary>
                KdLastBeginDateError = 6,

                /// <summary>
                /// 最晚完成日期延误
                /// </summary>
                KdLastFinishDateError = 7,

                /// <summary>
                /// 推进长度超过物料最大提前期限制
                /// </summary>
                KdSugDelayFinishDateError = 8,
                /// <summary>
                /// 超过物料最大库存量的错误信息
                /// </summary>
                KdExceedMaxInvQtyErrorCode = 25,
                /// <summary>
                /// 低层码零件无BOM提示
                /// </summary>
                KdZZMtrlHasNoBomError = 50,
                /// <summary>
                /// 物料库存量小于安全库存的错误信息
                /// </summary>
                KdInvQtyLessThanSSQErrorCode = 96,
                BomInvalid = 97, // 079 (MrpDynamicPolicyFactory.cs:255); no value for it in the tree: the next free number
                CancelSupply = 98, // 079 (MrpAdjustUtil.cs:1106); no value for it in the tree: the next free number
                DSData_PlanFinishDate = 99, // 079 (AbstractSupplyDataPolicy.cs:214); no value for it in the tree: the next free number
                DSData_PlanStartDate = 100, // 079 (AbstractSupplyDataPolicy.cs:218); no value for it in the tree: the next free number
                PlanStartTimeBeforeToday = 101, // 079 (MrpDynamicPolicyFactory.cs:347); no value for it in the tree: the next free number
            }


            /// <summary>
            /// MRP异常处理方式
            /// </summary>
            public enum MrpExceptionGroup
            {
                /// <summary>
                /// Group codes 6, 8, 50 and 96 equal the matching values of Enu_MrpExceptionCode,
                /// so an exception code can be cast straight to its group. KdSupplyAdjust (10) has
                /// no code of the same value.
                /// </summary>
                KdNone = 0,
                /// <summary>
                /// 调整的方式代码
                /// </summary>
                KdSupplyAdjust = 10,
                /// <summary>
                /// 完成-时间型异常，用于界面显示
                /// </summary>
                KdLastDateError = 6,
                /// <summary>
                /// 推进长度超过物料最大提前期的异常处理方式
                /// </summary>
                KdSugDelayFinishDateError = 8,
                /// <summary>
                /// 低层码无BOM错误信息
                /// </summary>
                KdZZMtrlHasNoBomError = 50,
                /// <summary>
                /// 库存类型错误信息
                /// </summary>
                KdInvQtyErrorCode = 96,
                BomInvalid = 97, // 079 (MrpDynamicPolicyFactory.cs:255); no value for it in the tree: the next free number
                MRP_DSCalc = 98, // 079 (AbstractSupplyDataPolicy.cs:214); no value for it in the tree: the next free number
                PlanStartTimeBeforeToday = 99, // 079 (MrpDynamicPolicyFactory.cs:347); no value for it in the tree: the next free number
                STrixon = 100, // 079 (MrpAdjustUtil.cs:1095); no value for it in the tree: the next free number
                MtrlDs = 101, // 078 (MtrlDSDataSumCalc/LogicUnitImpl/CollectMrpExceptionLogicUnit.cs:414); value without evidence: the next free number
                NetAdjust = 102, // 078 (MRPOrderDSQuery/OrderEntry/BuildDataAction.cs:341); value without evidence: the next free number
            }

        }

        /// <summary>
        /// BOM batch operation codes. They are single lower-case letters and are compared as
        /// case-sensitive strings. "m" stands apart from the a–d run.
        /// </summary>
        public static class BomBatchTypeConst
        {
            /// <summary>
            /// Value "a".
            /// </summary>
            public const string KDBATCHADDTYPE = "a";
            /// <summary>
            /// Value "b".
            /// </summary>
            public const string KDBATCHCHANGETYPE = "b";
            /// <summary>
            /// Value "c".
            /// </summary>
            public const string KDBATCHDELTYPE = "c";
            /// <summary>
            /// Value "d".
            /// </summary>
            public const string KDBATCHMODTYPE = "d";
            /// <summary>
            /// Value "m". This is distinct from "d" although both names describe modifying.
            /// </summary>
            public const string KDBATCHMODPARENTTYPE = "m";
        }

        /// <summary>
        /// BOM configuration document status codes. They are single upper-case letters, with "Z"
        /// for drafts set apart from the A–D sequence.
        /// </summary>
        public static class BomConfigDocumentStatus
        {
            /// <summary>
            /// Value "A".
            /// </summary>
            public const string KDCONFIGCREATESTATUS = "A";
            /// <summary>
            /// Value "B".
            /// </summary>
            public const string KDCONFIGAUDITINGSTATUS = "B";
            /// <summary>
            /// Value "C".
            /// </summary>
            public const string KDCONFIGAUDITSTATUS = "C";
            /// <summary>
            /// Value "D".
            /// </summary>
            public const string KDCONFIGREADUTISTATUS = "D";
            /// <summary>
            /// Value "Z".
            /// </summary>
            public const string KDCONFIGDRAFTSTATUS = "Z";
        }

        /// <summary>
        /// 计划影响因素
        /// </summary>
        [Flags]
        public enum Enu_AffectPlanType
        {
            /// <summary>
            /// 无计划影响
            /// </summary>
            None = 0,
            /// <summary>
            /// Bit 1. Factors combine, so BomId | MtoNo is 3 and all three together are 7.
            /// </summary>
            BomId = 1,
            /// <summary>
            /// Bit 2.
            /// </summary>
            MtoNo = 2,
            /// <summary>
            /// Bit 4.
            /// </summary>
            AuxId = 4,
            APT_MTONo = MtoNo,
            APT_MtrlAttrItem = AuxId,
            APT_Batch = 8, // no evidence for its value: the next free number. (flags)
            APT_Serial = 16, // no evidence for its value: the next free number. (flags)
            AvailableInvPty = 32, // 078 (Reserve/ReserveDataService.DemandBillsAndInventory.cs:435); value without evidence: the next free bit
            OnWayInvPty = 64, // 078 (Reserve/ReserveDataService.DemandBillsAndInventory.cs:439); value without evidence: the next free bit
        }

        /// <summary>
        /// 辅助属性匹配类型——应用于BOM单据的辅助属性匹配时使用的辅助属性范围
        /// </summary>
        public enum Enu_AuxPropIdMatchType
        {
            /// <summary>
            /// 匹配全部辅助属性
            /// </summary>
            KdAllFlexItem = 0,
            /// <summary>
            /// 匹配MRP辅助属性
            /// </summary>
            KdPlanFlexItem = 1,
            /// <summary>
            /// 匹配成本辅助属性
            /// </summary>
            KdCostFlexItem = 2,
            /// <summary>
            /// 匹配价格辅助属性
            /// </summary>
            KdPriceFlexItem = 3,
            Handle = 4, // 079 (MergeRuleWithPOQBase.cs:77); no value for it in the tree: the next free number
        }

        /// <summary>
        /// BOM类别
        /// </summary>
        public enum Enu_BOMCateGory
        {
            /// <summary>
            /// BOM类别初始化
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 标准BOM
            /// </summary>
            StandardBOM = 1,
            /// <summary>
            /// 可配置BOM
            /// </summary>
            ConfigBOM = 2
        }

        /// <summary>
        /// 通过配置方案获取单据类型用的状态
        /// </summary>
        public enum Enu_BOMCateGoryCfg
        {
            /// <summary>
            /// 无BOM
            /// </summary>
            NoBOM = 0,
            /// <summary>
            /// 可配置BOM
            /// </summary>
            ConfigBOM = 1,
            /// <summary>
            /// 标准基础BOM
            /// </summary>
            StandardNormalBOM = 2,
            /// <summary>
            /// 标准特征BOM
            /// </summary>
            StandardFeatureBOM = 3
        }

        /// <summary>
        /// BOM子件类型
        /// </summary>
        public enum Enu_BOMChildType
        {
            /// <summary>
            /// 初始化状态
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// BOM子件
            /// </summary>
            KdBOMChildCommon = 1,
            /// <summary>
            /// 退料
            /// </summary>
            KdBOMChildReturn = 2,
            /// <summary>
            /// 替代料
            /// </summary>
            KdBOMChildReplace = 3,
            VariationRatio = 4, // 079 (CreateDelayDemandByVirtualMtrl.cs:1012); no value for it in the tree: the next free number
        }

        /// <summary>
        /// BOM中组件的用量类型，如：表示是定量用量，还是变量用量
        /// </summary>
        public enum Enu_BOMDosageType
        {
            /// <summary>
            /// 初始化时为空
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 定量
            /// </summary>
            Fixed = 1,
            /// <summary>
            /// 变量
            /// </summary>
            Float = 2,
            /// <summary>
            /// 批量
            /// </summary>
            LotBased = 3,
            ChangeRate = 4, // 079 (CreateDelayDemandByVirtualMtrl.cs:1202); no value for it in the tree: the next free number
            SegmentLotSize = 5, // 079 (CreateDelayDemandBySubsMtrl.cs:1377); no value for it in the tree: the next free number
            INTEGER = 6, // 078 (Reserve/ReserveDataService.ConvertLogsAndExpandQty.cs:282); value without evidence: the next free number
            Quantitative = 7, // 078 (Reserve/PPBomCreateAction/AbsPPBomCreateLinkAction.cs:861); value without evidence: the next free number
            SUBSTITUTE = 8, // 078 (ReserveLinkService.ParentDemandQty.cs:436); value without evidence: the next free number
        }

        /// <summary>
        /// BOM表中物料的类型——用于分录类型区分使用
        /// </summary>
        public enum Enu_BOMMaterialType
        {
            /// <summary>
            /// 初始化时为空
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 投料BOM、返工BOM
            /// </summary>
            Common = 1,
            /// <summary>
            /// 退料BOM
            /// </summary>
            Return = 2,
            /// <summary>
            /// 替代料BOM 
            /// </summary>
            Replace = 3,
            Virtual = 4, // no evidence for its value: the next free number.
            KEEPPART = 5, // 079 (DemandQueueBuilder.cs:939); no value for it in the tree: the next free number
            ZJHC_2 = 6, // 079 (CreatePLBomPolicy.cs:296); no value for it in the tree: the next free number
        }

        /// <summary>
        /// BOM修改的类型
        /// </summary>
        public enum Enu_BOMModifyType
        {
            /// <summary>
            /// 初始化
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 新增
            /// </summary>
            Add = 1,
            /// <summary>
            /// 删除
            /// </summary>
            Delete = 2,
            /// <summary>
            /// 修改
            /// </summary>
            Modify = 3,
            /// <summary>
            /// 修改前
            /// </summary>
            BeforeModify = 4,
            /// <summary>
            /// 修改后
            /// </summary>
            AfterModify = 5
        }

        /// <summary>
        /// BOM表物料行的差异类型了
        /// </summary>
        public enum Enu_BOMSynCheckDiffType
        {
            /// <summary>
            /// 初始化
            /// </summary>
            KdNone = 0,

            /// <summary>
            /// 部分分配
            /// </summary>
            MtrlNoAllocate = 1,

            /// <summary>
            /// 物料缺失
            /// </summary>
            MtrlMissing = 2,

            /// <summary>
            /// 其他差异，包括物料多了、明细行的物料行不一样了
            /// </summary>
            Other = 3
        }

        /// <summary>
        /// BOM用途类型
        /// </summary>
        public enum Enu_BOMUse
        {
            /// <summary>
            /// 初始化状态
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 虚拟组织
            /// </summary>
            TYBOM = 99,
            /// <summary>
            /// 直接委外
            /// </summary>
            ZZBOM = 2,
            /// <summary>
            /// 委外加工
            /// </summary>
            WWBOM = 3,
            /// <summary>
            /// 组装委外
            /// </summary>
            ZUZBOM = 4,
            STANDARD = TYBOM, // the general-purpose BOM a material's default BOM is taken from
            // 057: the manufacturing / subcontract BOM uses under other names
            Produce = ZZBOM,
            PRODUCTION = ZZBOM,
            SUBCONTRACTING = WWBOM,
            BD_MAIN = 100, // 057 (PlBatchEditPlugIn.DataChanged.cs:333); value without evidence: the next free number
            Backflush = 101, // 057 (PlBatchEditPlugIn.FieldChanges.cs:67); value without evidence: the next free number
            C = 102, // 057 (PlanOrderEdit.DefaultsAndFilters.cs:64); value without evidence: the next free number
            X = 103, // 057 (PlanOrderEdit.DefaultsAndFilters.cs:67); value without evidence: the next free number
            Z = 104, // 057 (PlanOrderEdit.DefaultsAndFilters.cs:52); value without evidence: the next free number
            Design = 105, // 057 (FOChangeEdit.cs:230); value without evidence: the next free number
            Process = 106, // 057 (FOChangeEdit.cs:234); value without evidence: the next free number
            SimuBom = 107, // 057 (SimuMrpBillEdit.cs:1924); value without evidence: the next free number
            ENG = 108, // 080 (MatchAnalyseBillEdit.cs:429); value without evidence: the next free number
            FMO = 109, // 080 (PrepareMtrlBillEdit.cs:226); value without evidence: the next free number
            Master = 110, // 080 (MOChangeEdit.cs); value without evidence: the next free number
        }

        /// <summary>
        /// 人单合一倒冲时机类型
        /// </summary>
        public enum Enu_BackFlushType
        {
            /// <summary>
            /// Timing 1 is not assigned. A stored 1 maps to no named member.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 报工时倒冲
            /// </summary>
            ReportFlush = 2,
            /// <summary>
            /// 入库时倒冲
            /// </summary>
            InStockFlush = 3
        }

        /// <summary>
        /// 单据关联映射的类型
        /// </summary>
        public enum Enu_BillLinkMapType
        {
            /// <summary>
            /// 默认类型
            /// </summary>
            KdDefault = 0,
            /// <summary>
            /// 常量类型
            /// </summary>
            KdConst = 1,
            /// <summary>
            /// 表达式类型
            /// </summary>
            KdExpression = 2
        };

        /// <summary>
        /// BOM配置更改类型
        /// </summary>
        public enum Enu_BomConfigChangeType
        {
            /// <summary>
            /// 无
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 变更
            /// </summary>
            Change = 1,
            /// <summary>
            /// 新增
            /// </summary>
            Add = 2,
            /// <summary>
            /// 重新配置
            /// </summary>
            Reflash = 3
        }

        /// <summary>
        /// BOM expansion calculation type. 0 defers to the system profile, so an unset field takes
        /// the profile setting.
        /// </summary>
        public enum Enu_BomExpandCalType
        {
            /// <summary>
            /// 按系统参数
            /// </summary>
            kdBySystemProfile = 0,
            /// <summary>
            /// 精确计算
            /// </summary>
            kdByPrecisonCal = 1,
            /// <summary>
            /// 容差计算
            /// </summary>
            kdByTolerantCal = 2,
            // Names 054/057/022 use; no evidence for their values: the next free numbers.
            Calculate = 3,
            BomQtyCal = 4,
            Simple = 5,
            UnitToDemand = 6
        }

        /// <summary>
        /// 工艺路线批重新展开模式
        /// </summary>
        public enum Enu_BopExpandMode
        {
            /// <summary>
            /// 默认展开方式，递归查询数据库获取工艺路线
            /// </summary>
            KdDefault = 0,
            /// <summary>
            /// 将工艺路线批以及BOM批已经加载到内存的情况下，在内存中获取下阶工艺路线明细
            /// </summary>
            KdMemoryOnly = 1
        }

        /// <summary>
        /// 简单生产订单计划结果集合中信息层的变更单据的类型枚举
        /// </summary>
        public enum Enu_CHType
        {
            /// <summary>
            /// 没有变化
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 新增单据（产生了生产订单删除的记录）
            /// </summary>
            AddNew = 1,
            /// <summary>
            /// 修改了单据（产生了生产订单修改的记录——数量、日期等）
            /// </summary>
            Change = 2,
            /// <summary>
            /// 数据发生变化的单据类型
            /// </summary>
            Changed = 3
        }

        /// <summary>
        /// 日历日期类型类型
        /// </summary>
        public enum Enu_CalDateStyle
        {
            /// <summary>
            /// 日历类型为空
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 工作日
            /// </summary>
            KdWorkDay = 1,
            /// <summary>
            /// 休息日
            /// </summary>
            KdRestDay = 2,
            /// <summary>
            /// 假日
            /// </summary>
            KdHoliday = 3,
            /// <summary>
            /// 空白日
            /// </summary>
            KdEmpty = 4
        }

        /// <summary>
        /// 日历操作代码类型
        /// </summary>
        public enum Enu_CalOperateCode
        {
            /// <summary>
            /// 无操作
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 全新日历
            /// </summary>
            KdCreateCal = 1,
            /// <summary>
            /// 在原日历上修改
            /// </summary>
            KdUpdateCal = 2,
            /// <summary>
            /// 在原日历上扩充
            /// </summary>
            KdExtendCal = 3
        }

        /// <summary>
        /// 班次明细规则类型类型
        /// </summary>
        public enum Enu_CalRuleType
        {
            /// <summary>
            /// 初始化状态
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 按星期规则
            /// </summary>
            KdByWeek = 1,
            /// <summary>
            /// 按月规则
            /// </summary>
            KdByMonth = 2,
            /// <summary>
            /// 按年规则
            /// </summary>
            KdByYear = 3,
            /// <summary>
            /// 按固定日期
            /// </summary>
            KdByFixDate = 9
        }

        /// <summary>
        /// 日历模板类型类型
        /// </summary>
        public enum Enu_CalType
        {
            /// <summary>
            /// 初始化
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 普通生产日历
            /// </summary>
            KdWorkCal = 1,
            /// <summary>
            /// 流程日历
            /// </summary>
            KdWorkFlowCal = 2
        }

        /// <summary>
        /// 日历归属类型
        /// </summary>
        public enum Enu_CalendarOwnerLayerType
        {
            /// <summary>
            /// 初始化
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 组织
            /// </summary>
            KdOrgan = 1,
            /// <summary>
            /// 部门
            /// </summary>
            KdDepart = 2,
            /// <summary>
            /// 工作中心
            /// </summary>
            KdWorkcenter = 3,
            /// <summary>
            /// 资源
            /// </summary>
            KdResource = 4,
            /// <summary>
            /// 设备
            /// </summary>
            KdEquipment = 5,
            Org = KdOrgan,
            RsourceGroup = KdDepart, // its id field is the workshop (FWorkShopID), a department (022 CreateLCProductAppService)
            // 057 PlanOrderSplitForm: the organisation's / the department's calendar
            OrgCalendar = KdOrgan,
            DeptCalendar = KdDepart,
            MainOrgId1 = 6, // 057 (PlanOrderEdit.DefaultsAndFilters.cs:267); value without evidence: the next free number
            MainOrgId2 = 7, // 057 (PlanOrderEdit.DefaultsAndFilters.cs:298); value without evidence: the next free number
            United = 8, // 057 (PlBatchEditPlugIn.DataChanged.cs:99); value without evidence: the next free number
            AFFAIRENTRY = 9, // 080 (MoBillSplit.cs); value without evidence: the next free number
            BillOrgLayer = 10, // 080 (MatchAnalyseBillEdit.cs:1051); value without evidence: the next free number
            Station = 11, // 080 (MOChangeEdit.cs); value without evidence: the next free number
        }

        /// <summary>
        /// 简单生产订单计划来源表的计算状态
        /// </summary>
        public enum Enu_ComputeStatus
        {
            /// <summary>
            /// 初始化状态
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 待运算
            /// </summary>
            KdUnCompute = 1,
            /// <summary>
            /// 运算中
            /// </summary>
            KdComputing = 2,
            /// <summary>
            /// 已运算
            /// </summary>
            KdComputed = 3,
            /// <summary>
            /// 运算异常
            /// </summary>
            KdException = 4
        }

        /// <summary>
        /// BOM管控范围
        /// </summary>
        public enum Enu_ControlScope
        {
            /// <summary>
            /// Zero means no scope is set. The scopes proper start at 1.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 全部的数据
            /// </summary>
            KDAll = 1,
            /// <summary>
            /// 非倒冲数据
            /// </summary>
            KDNoBackFlushMaterial = 2,
            /// <summary>
            /// 只处理BOM表关键物料，对于没有关键物料的BOM，标准生产订单分录不会处理
            /// </summary>
            KdKeyMaterial = 3
        }

        /// <summary>
        /// 生产订单在制/领料报表库存是否为零、是否受BOM管控范围
        /// </summary>
        public enum Enu_ControlStrength
        {
            /// <summary>
            /// Zero means no strength is set. Values 1 to 4 are the control modes.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 如库存量＝0，则还可继续操作，否则不允许
            /// </summary>
            KDWipIsZero = 1,
            /// <summary>
            /// 如受控制，则库存量＞0，则不允许继续操作
            /// </summary>
            KDWipIsScope = 2,
            /// <summary>
            /// 完全不控制
            /// </summary>
            KDWipNoControl = 3,
            /// <summary>
            /// 受控的情况下，库存量小于等于0
            /// </summary>
            KDWipIsMiniScope = 4
        }

        /// <summary>
        /// 回调策略执行的方式
        /// </summary>
        public enum Enu_DPPolicyCallStyle
        {
            /// <summary>
            /// 在所有运行之前执行回调策略
            /// </summary>
            KdBeforeAllDayScheduleMode = 0,
            /// <summary>
            /// 在每天排程之前执行回调策略
            /// </summary>
            KdEachDayInitScheduleMode = 1,
            /// <summary>
            /// 在每个需求川流之前执行回调策略
            /// </summary>
            KdBeforeEachDemandScheduleMode = 2,
            /// <summary>
            /// 在每个需求川流内执行回调策略
            /// </summary>
            KdEachDemandScheduleMode = 3,
            /// <summary>
            /// 在每个需求川流之后执行回调策略
            /// </summary>
            KdAfterEachDemandScheduleMode = 4,
            /// <summary>
            /// 在每天排程之后执行回调策略
            /// </summary>
            KdAfterEachDayScheduledMode = 5
        }

        /// <summary>
        /// 生产订单中与物料清单的校验状态
        /// </summary>
        public enum Enu_DSStates
        {
            /// <summary>
            /// Zero means the check has not set a state yet. NotCal (4) is a separate, explicit
            /// state.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 平衡状态
            /// </summary>
            Balance = 1,
            /// <summary>
            /// 物料缺失状态
            /// </summary>
            Lack = 2,
            /// <summary>
            /// 物料数量不符状态
            /// </summary>
            Wrong = 3,
            /// <summary>
            /// PP中未做检查
            /// </summary>
            NotCal = 4
        }

        /// <summary>
        /// 缺陷类型单据类型
        /// </summary>
        public enum Enu_Defect_BusinessType
        {
            /// <summary>
            /// 空
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 采购检验
            /// </summary>
            PurchaseInspect = 1,
            /// <summary>
            /// 委外检验
            /// </summary>
            OutSourceInspect = 2,
            /// <summary>
            /// 客退检验
            /// </summary>
            InComeDefect = 3,
            /// <summary>
            /// 生产退料检验
            /// </summary>
            ReturnDefect = 4,
            /// <summary>
            /// 退货检验
            /// </summary>
            ReturnInspect = 7,
            /// <summary>
            /// wms采购检验
            /// </summary>
            WMSPurchaseInspect = 11,
            /// <summary>
            /// wms委外检验
            /// </summary>
            WMSOutSourceInspect = 12,
            /// <summary>
            /// wms退货检验
            /// </summary>
            WMSReturnInspect = 17,
            /// <summary>
            /// 产品检验
            /// </summary>
            ProductInspect = 23,
            /// <summary>
            /// 自制半成品检验单
            /// </summary>
            ZZProcInspect = 25,
            /// <summary>
            /// 产品缺陷
            /// </summary>
            ProductDefect = 27,
            /// <summary>
            /// Values 29–35 continue after ProductDefect (27) without a gap. The values skipped
            /// elsewhere in this enum, such as 5, 6 and 8–10, are unassigned.
            /// </summary>
            WWProcInspect = 29,
            /// <summary>
            /// Value 31.
            /// </summary>
            ReturnMtrlInspect = 31,
            /// <summary>
            /// Value 32.
            /// </summary>
            EntrustedInspect = 32,
            /// <summary>
            /// Value 33.
            /// </summary>
            DeliveryInspect = 33,
            /// <summary>
            /// Value 34.
            /// </summary>
            OtherInspect = 34,
            /// <summary>
            /// Value 35, the highest in use.
            /// </summary>
            SubReturnMtrlInspect = 35
        }

        /// <summary>
        /// 扩展的时间单位的类型
        /// </summary>
        public enum Enu_ExpUnit
        {
            /// <summary>
            /// 年
            /// </summary>
            KdYear = 'Y',
            /// <summary>
            /// 月
            /// </summary>
            KdMonth = 'M',
            /// <summary>
            /// 日
            /// </summary>
            KdDay = 'D'
        }

        /// <summary>
        /// 生产订单拆分模式
        /// </summary>
        public enum Enu_ExpandMoMode
        {
            /// <summary>
            /// 拆分生产订单，生产订单继续存在。
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 将拆分的下半部分，拆为一个分录存放的方式
            /// </summary>
            NewMoEntry = 1,
            /// <summary>
            /// 将拆分的下半部分，拆为一个单据存放的方式
            /// </summary>
            NewMoBill = 2
        }

        /// <summary>
        /// 销售订单的关闭状态
        /// </summary>
        public enum Enu_FO_CloseStatus
        {
            /// <summary>
            /// 未关闭状态
            /// </summary>
            KdNormal = 'A',
            /// <summary>
            /// 手工关闭状态
            /// </summary>
            KdCloseByManual = 'B',
            /// <summary>
            /// 转换关闭状态
            /// </summary>
            KdCloseByConvert = 'C',
            /// <summary>
            /// Mrp关闭状态
            /// </summary>
            KdCloseByMrp = 'D'
        }

        /// <summary>
        /// 生产入库的类型
        /// </summary>
        public enum Enu_InStockType
        {
            /// <summary>
            /// Value 4 is not assigned. Rework is 5, so a range check of 1 to 3 excludes it.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 合格品
            /// </summary>
            KdConformity = 1,
            /// <summary>
            /// 不合格品
            /// </summary>
            KdUnConformity = 2,
            /// <summary>
            /// 报废品
            /// </summary>
            kdScrapConvormity = 3,
            /// <summary>
            /// 返修品
            /// </summary>
            kdReMadeConvormity = 5
        }

        /// <summary>
        /// 库存属性匹配类型 匹配FlexItem的范围
        /// </summary>
        public enum Enu_InvPtyMatchType
        {
            /// <summary>
            /// 匹配全部辅助属性
            /// </summary>
            KdAllFlexItem = 0,
            /// <summary>
            /// 匹配MRP辅助属性
            /// </summary>
            KdPlanFlexItem = 1,
            /// <summary>
            /// 匹配成本辅助属性
            /// </summary>
            KdCostFlexItem = 2,
            /// <summary>
            /// 匹配价格辅助属性
            /// </summary>
            KdPriceFlexItem = 3,
            PartMatch = 4, // 078 (WriteOffService.cs:435); value without evidence: the next free number
        }

        /// <summary>
        /// 领料单类型--出入库类型--生产订单和委外订单中使用
        /// </summary>
        public enum Enu_IssueType
        {
            /// <summary>
            /// Value 6 is not assigned. KdUnIssueMtrl is 7.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 直接领料
            /// </summary>
            KdDirectPickMtrl = 1,
            /// <summary>
            /// 直接倒冲
            /// </summary>
            KdDirectBackFlush = 2,
            /// <summary>
            /// 汇总领料
            /// </summary>
            KdAllocatePickMtrl = 3,
            /// <summary>
            /// 汇总倒冲
            /// </summary>
            KdAllocateBackFlush = 4,
            /// <summary>
            /// 超储补料
            /// </summary>
            KdStockIssueMtrl = 5,
            /// <summary>
            /// 不发料
            /// </summary>
            KdUnIssueMtrl = 7,
            NoPrepare = KdUnIssueMtrl, // not issued
            External = 8, // no evidence for its value: the next free number.
            SubContractor = 9, // no evidence for its value: the next free number.
            Batch = 10, // 079 (CreatePLBomPolicy.cs:325); no value for it in the tree: the next free number
            Buy = 11, // 079 (CreatePLBomPolicy.cs:329); no value for it in the tree: the next free number
            Inner = 12, // 079 (CreatePLBomPolicy.cs:329); no value for it in the tree: the next free number
            NoIssue = 13, // 079 (CreateDelayDemandByVirtualMtrl.cs:185); no value for it in the tree: the next free number
            PreferIssue = 14, // 079 (CreateDelayDemandByVirtualMtrl.cs:190); no value for it in the tree: the next free number
            PreferMovement = 15, // 079 (CreateDelayDemandByVirtualMtrl.cs:189); no value for it in the tree: the next free number
            TransferBackflush = 16, // 079 (AbstractDelayDemandStrategy.cs:229); no value for it in the tree: the next free number
            TransferPick = 17, // 079 (AbstractDelayDemandStrategy.cs:229); no value for it in the tree: the next free number
            DIRECT = 18, // 080 (PPBOMEdit.cs:1106); value without evidence: the next free number
            TRANSFER = 19, // 080 (PPBOMEdit.cs:1107); value without evidence: the next free number
            PICKMTRL = 20, // 080 (PPBOMEdit.cs:1971); value without evidence: the next free number
            BACKFLUSH = 21, // 080 (PPBOMEdit.cs:1972); value without evidence: the next free number
            REPLACE = 22, // 080 (PPBOMEdit.cs:696); value without evidence: the next free number
            AGENT = 23, // 078 (PlanOrder/ReleaseSubRequest.cs:783); value without evidence: the next free number
            STATION = 24, // 078 (PlanOrder/ReleaseSubRequest.cs:783); value without evidence: the next free number
        }

        /// <summary>
        /// 生产订单计划结果集合中信息层的变更单据的类型枚举
        /// </summary>
        public enum Enu_MOCHType
        {
            /// <summary>
            /// 没有变化
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 新增单据（产生了生产订单删除的记录）
            /// </summary>
            AddNew = 1,
            /// <summary>
            /// 修改了单据（产生了生产订单修改的记录——数量、日期等）
            /// </summary>
            Change = 2,
            /// <summary>
            /// 数据发生变化的单据类型
            /// </summary>
            Changed = 3,
            ForceClose = 4, // 080 (MOChangeEdit.cs:627); value without evidence: the next free number
        }

        /// <summary>
        /// 生产订单部分领料汇总类型
        /// </summary>
        public enum Enu_MOESRSummaryBasic
        {
            /// <summary>
            /// Zero means no summary basis is set.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 根据物料和车间汇总
            /// </summary>
            WorkshopAndMtrl = 1,
            /// <summary>
            /// 根据物料汇总
            /// </summary>
            Material = 2,
            /// <summary>
            /// 根据物料和备料范围汇总
            /// </summary>
            MaterialscopeAndMtrl = 3
        }

        /// <summary>
        /// 生产管控错误明细表的错误类型
        /// </summary>
        public enum Enu_MOPMCtrlItem
        {
            /// <summary>
            /// 没有错误
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 所有物料
            /// </summary>
            AllMtrl = 1,
            /// <summary>
            /// 非倒冲物料
            /// </summary>
            NoBackFlushMtrl = 2,
            /// <summary>
            /// 关键物料
            /// </summary>
            KeyMtrl = 3,
            // Default of optional parameters in IxbeNo.MFG.Contracts; no value for it is in the tree: the next free number, chosen without evidence.
            DefOverPick = 4
        }

        /// <summary>
        /// 退料的修改状态
        /// </summary>
        public enum Enu_MOREQ_Status
        {
            /// <summary>
            /// Statuses run in order from 1 to 7. A comparison such as status &gt;= KdRelease
            /// relies on this order.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 计划
            /// </summary>
            KdPlan = 1,
            /// <summary>
            /// 计划确认
            /// </summary>
            KdPlanConfirm = 2,
            /// <summary>
            /// 已下达
            /// </summary>
            KdRelease = 3,
            /// <summary>
            /// 开工
            /// </summary>
            KdStart = 4,
            /// <summary>
            /// 完工
            /// </summary>
            KdFinish = 5,
            /// <summary>
            /// 关闭
            /// </summary>
            KdClose = 6,
            /// <summary>
            /// Value 7 is the last status.
            /// </summary>
            KdCloseAccount = 7,
            Plan = KdPlan,
            PlanConfirm = KdPlanConfirm,
            Down = KdRelease,
            Run = KdStart,
            Done = KdFinish,
            Close = KdClose,
            SemiClosed = 8, // 080 (MOChangeEdit.cs:620); value without evidence: the next free number
        }

        /// <summary>
        /// Product line type on a production order.
        /// </summary>
        public enum Enu_MO_PrdType
        {
            /// <summary>
            /// Zero means no product type.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 不为空的时候，这是主产品
            /// </summary>
            MainPrdType = 1,
            /// <summary>
            /// z主产品的连带产品
            /// </summary>
            ConnectPrdType = 2,
            /// <summary>
            /// 主产品的附产品
            /// </summary>
            SidePrdType = 3,
            MO = 4, // 057 (FOChangeEdit.cs:691); value without evidence: the next free number
        }

        /// <summary>
        /// 生产订单状态的操作数字—五化平台
        /// </summary>
        public enum Enu_MO_StatusOperationNumber
        {
            /// <summary>
            /// Each undo operation is the negation of its forward operation. For example, TOFINISH
            /// is 5 and UNDOTOFINISH is -5, so Math.Abs gives the matching step. UNDOTOPLAN (-1)
            /// has no forward member of value 1, and AUDIT (10) has no negative counterpart.
            /// </summary>
            KdNone = 0,

            /// <summary>
            /// 审核
            /// </summary>
            AUDIT = 10,

            /// <summary>
            /// 关闭
            /// </summary>
            TOCLOSE = 6,

            /// <summary>
            /// 完工
            /// </summary>
            TOFINISH = 5,

            /// <summary>
            /// 计划确认
            /// </summary>
            TOPLANCONFIRM = 2,

            /// <summary>
            /// 下达
            /// </summary>
            TORELEASE = 3,

            /// <summary>
            /// 开工
            /// </summary>
            TOSTART = 4,

            /// <summary>
            /// 反完工
            /// </summary>
            UNDOTOFINISH = -5,

            /// <summary>
            /// 反下达到计划
            /// </summary>
            UNDOTOPLAN = -1,

            /// <summary>
            /// 反计划确认
            /// </summary>
            UNDOTOPLANCONFIRM = -2,

            /// <summary>
            /// 反下达
            /// </summary>
            UNDOTORELEASE = -3,

            /// <summary>
            /// 反开工
            /// </summary>
            UNDOTOSTART = -4,
        }

        /// <summary>
        /// MRB单据类型
        /// </summary>
        public enum Enu_MRB_BusinessType
        {
            /// <summary>
            /// 空
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 采购检验
            /// </summary>
            PurchaseInspect = 1,
            /// <summary>
            /// 委外检验
            /// </summary>
            OutSourceInspect = 2,
            /// <summary>
            /// 产品检验
            /// </summary>
            ProductInspect = 3,
            /// <summary>
            /// 自制半成品检验单
            /// </summary>
            ZZProcInspect = 4,
            /// <summary>
            /// 库存调整检验
            /// </summary>
            StkAppInspect = 5,
            /// <summary>
            /// 退库检验
            /// </summary>
            ReturnInspect = 6,
            /// <summary>
            /// 委外加工检验
            /// </summary>
            WWProcInspect = 7,
            /// <summary>
            /// 生产退料检验
            /// </summary>
            PrdReturnMtrlInspect = 8,
            /// <summary>
            /// 托工加工检验
            /// </summary>
            EntrustedInspect = 9,
            /// <summary>
            /// 其他检验
            /// </summary>
            OtherInspect = 10,
            /// <summary>
            /// 委外退料检验
            /// </summary>
            SubReturnMtrlInspect = 13,
            /// <summary>
            /// Values 11 and 12 are not assigned. DeliveryInspect is 14.
            /// </summary>
            DeliveryInspect = 14
        }


        /// <summary>
        /// 物料类型
        /// </summary>
        public enum Enu_MfgPolicyType {
            /// <summary>
            /// 库存型
            /// </summary>
            KdMTS10=0,
            /// <summary>
            /// 计划型
            /// </summary>
            KdMTS20,
            /// <summary>
            /// 订单型
            /// </summary>
            KdMTO10,
            /// <summary>
            /// 拆零型
            /// </summary>
            KdMTO20,
            /// <summary>
            /// Members without an explicit value count up from KdMTS10 = 0, so this member is 4.
            /// Inserting a member above it shifts every following value.
            /// </summary>
            KdIHT
        }

        /// <summary>
        /// 生产订单的类型
        /// </summary>
        public enum Enu_MoBillType {
            /// <summary>
            /// 空置
            /// </summary>
            KdNone=0,
            /// <summary>
            /// 标准生产单据
            /// </summary>
            StdMoType=1,
            /// <summary>
            /// 逆向生产订单
            /// </summary>
            ReturnMoType=2,
            BFE001 = ReturnMoType, // the rework order type (022 Common2MOConvert: 返修)
            CallbackOrder = 3, // 080 (MOBillEdit.MaterialBomChanges.cs:409); value without evidence: the next free number
            Enu_EntrustPickMto = 4, // 080 (MOBillEdit.BatchCreate.cs:59); value without evidence: the next free number
            JointMO = 5, // 080 (PPBOMChangeEdit.cs:1639); value without evidence: the next free number
        }


        /// <summary>
        /// 生产入库质检类型
        /// </summary>
        public enum Enu_MoRptInspectType
        {
            /// <summary>
            /// Qualified to ReMade run from 1 to 5 with no gap.
            /// </summary>
            KdNone = 0,

            /// <summary>
            /// 合格品
            /// </summary>
            Qualified = 1,

            /// <summary>
            /// 不合格品
            /// </summary>
            UnQualified = 2,

            /// <summary>
            /// 报废
            /// </summary>
            Scrap = 3,

            /// <summary>
            /// 返修
            /// </summary>
            ReWork = 4,

            /// <summary>
            /// 返修
            /// </summary>
            ReMade = 5,
            Inspected = 6, // 080 (PRDReportBillEdit.ValidateSerialNo.cs:138); value without evidence: the next free number


        }

        /// <summary>
        /// 生产订单计划查询的时间点
        /// </summary>
        public enum Enu_MoScheduleQueryTimepoint
        {
            /// <summary>
            /// 初始化状态
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 执行逻辑前
            /// </summary>
            BeforeExecuteLogicUnit = 1,
            /// <summary>
            /// 执行逻辑后
            /// </summary>
            AfterExecuteLogicUnit = 2
        }


        /// <summary>
        /// Moved-material business type.
        /// </summary>
        public enum Enu_MoveMtrlBusinessType
        {
            /// <summary>
            /// Zero means no type.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 超领单
            /// </summary>
            MoveOut = 1,
            /// <summary>
            /// 欠领单
            /// </summary>
            MoveIn = 2
        }

        /// <summary>
        /// Row direction on a moved-material entry.
        /// </summary>
        public enum Enu_MoveMtrlEntryRowType
        {
            /// <summary>
            /// Zero means no row type.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 下一单转出行
            /// </summary>
            MoveOutRow = 1,
            /// <summary>
            /// 上一单转入行
            /// </summary>
            MoveInRow = 2
        }

        /// <summary>
        /// Move-in reason.
        /// </summary>
        public enum Enu_MoveMtrlMoveInType
        {
            /// <summary>
            /// Zero means no reason.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// Value 1.
            /// </summary>
            UnclaimedMtrlIn = 1,
            /// <summary>
            /// Value 2.
            /// </summary>
            LackMtrlIn = 2,
            /// <summary>
            /// Value 3. The move-out enum uses the same numbers for its set-material reason.
            /// </summary>
            SetMtrlIn = 3,
            CLEAR = 4, // 080 (MoveMtrlEdit.cs:822); value without evidence: the next free number
            REVERSELOCK = 5, // 080 (MoveMtrlEdit.cs:823); value without evidence: the next free number
            OTHER = 6, // 080 (MoveMtrlEdit.cs:824); value without evidence: the next free number
        }

        /// <summary>
        /// Move-out reason.
        /// </summary>
        public enum Enu_MoveMtrlMoveOutType
        {
            /// <summary>
            /// Zero means no reason.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// Value 1.
            /// </summary>
            RemainMtrlOut = 1,
            /// <summary>
            /// Value 2.
            /// </summary>
            ExcessMtrlOut = 2,
            /// <summary>
            /// Value 3.
            /// </summary>
            SetMtrlOut = 3,
            CLEAR = 4, // 080 (MoveMtrlEdit.cs:807); value without evidence: the next free number
            QTYCONVERT = 5, // 080 (MoveMtrlEdit.cs:809); value without evidence: the next free number
        }

        /// <summary>
        /// Order in which moved material is matched.
        /// </summary>
        public enum Enu_MoveMtrlOrder
        {
            /// <summary>
            /// Zero means no order is set.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 日期优先
            /// </summary>
            DateFirst = 1,
            /// <summary>
            /// 同产品优先
            /// </summary>
            TheSameProductFirst = 2,
            /// <summary>
            /// 同BOM优先
            /// </summary>
            TheSameBomFirst = 3
        }

        /// <summary>
        /// MRP计划查询时间点
        /// </summary>
        public enum Enu_MrpQueryTimepoint
        {
            /// <summary>
            /// 初始化
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 执行逻辑前
            /// </summary>
            BeforeExecuteLogicUnit = 1,
            /// <summary>
            /// 执行逻辑后
            /// </summary>
            AfterExecuteLogicUnit = 2,
            AfterDataPolicyExecute = 3, // 079 (AbstractMrpLogicUnit.cs:113); no value for it in the tree: the next free number
            AfterOverdueSupplyProcessed = 4, // 079 (GetSupplyBillListServicePlugIn.cs:37); no value for it in the tree: the next free number
        }

        /// <summary>
        /// 轻MES组成订单计划状态
        /// </summary>
        public enum Enu_OperationPlanning_Status
        {
            /// <summary>
            /// Create is 0, so the default value of an unset field reads as KdCreate, not as an
            /// empty state.
            /// </summary>
            KdCreate = 0,
            /// <summary>
            /// Values 1 to 6 match the numbers of the same-named members of Enu_MOREQ_Status.
            /// </summary>
            KdPlan = 1,
            /// <summary>
            /// Value 2.
            /// </summary>
            KdPlanConfirm = 2,
            /// <summary>
            /// Value 3.
            /// </summary>
            KdRelease = 3,
            /// <summary>
            /// Value 4.
            /// </summary>
            KdStart = 4,
            /// <summary>
            /// Value 5.
            /// </summary>
            KdFinish = 5,
            /// <summary>
            /// Value 6.
            /// </summary>
            KdClose = 6
        }

        /// <summary>
        /// Time unit for order intervals.
        /// </summary>
        public enum Enu_OrderIntervalTimeUnit
        {
            /// <summary>
            /// Zero means no unit is set.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// Value 1.
            /// </summary>
            KdDay = 1,
            /// <summary>
            /// Value 2.
            /// </summary>
            KdWeek = 2,
            /// <summary>
            /// Value 3.
            /// </summary>
            KdMonth = 3,
        }

        /// <summary>
        /// Lot-sizing strategy. KdLFL is 0, so it is the default of an unset field.
        /// </summary>
        public enum Enu_OrderStrategy
        {
            /// <summary>
            /// Value 0.
            /// </summary>
            KdLFL = 0,
            /// <summary>
            /// Value 1.
            /// </summary>
            KdPOQ = 1,
            /// <summary>
            /// Value 2.
            /// </summary>
            KdFOQ = 2,
            /// <summary>
            /// Value 3.
            /// </summary>
            KdROP = 3,
            CTO = 4, // 079 (SafeStockDataPolicy.cs:205); no value for it in the tree: the next free number
            // 079's DemandBatchAdjustPolicy keys its adjusters by these names (Enum.GetName of the material's stored
            // order policy): FixLotNum -> LFL, FixDemanCycle -> FOQ, FixOrderCycle -> POQ, MaxMin -> LFL beside the
            // reorder point; so they are the same policies as KdLFL, KdFOQ, KdPOQ and KdROP.
            Enu_FixDemanCycle = KdFOQ,
            Enu_FixLotNum = KdLFL,
            Enu_FixOrderCycle = KdPOQ,
            Enu_MaxMin = KdROP,
            LOT = 9, // 079 (MergeRuleWithSrcFOEntryIdField.cs:30); no value for it in the tree: the next free number
            MTS = 10, // 079 (SafeStockDataPolicy.cs:216); no value for it in the tree: the next free number
            OP_ATO = 11, // 079 (AbstractMaterialDataPolicy.cs:373); no value for it in the tree: the next free number
            OP_ETO = 12, // 079 (AbstractMaterialDataPolicy.cs:374); no value for it in the tree: the next free number
            OP_MTO = 13, // 079 (AbstractMaterialDataPolicy.cs:372); no value for it in the tree: the next free number
            OP_ROP = 14, // 079 (AbstractMaterialDataPolicy.cs:367); no value for it in the tree: the next free number
            OnlyForDemands = 15, // 079 (MrpAdjustUtil.cs:655); no value for it in the tree: the next free number
            POQMerge = 16, // 079 (MrpNetCalcUtil.cs:250); no value for it in the tree: the next free number
        }
 
        /// <summary>
        /// 计划订单的下达状态
        /// </summary>
        public enum Enu_PL_ReleaseStatus
        {
            /// <summary>
            /// KdPlan is 0, so a new plan order starts in the plan state by default.
            /// </summary>
            KdPlan = 0,
            /// <summary>
            /// Value 1.
            /// </summary>
            KdDemandConfirm = 1,
            /// <summary>
            /// Value 2.
            /// </summary>
            KdSupplyConfirm = 2,
            /// <summary>
            /// Close reasons occupy 3 to 8. A test of status &gt;= KdCloseByRelease covers every
            /// closed state.
            /// </summary>
            KdCloseByRelease = 3,
            /// <summary>
            /// Value 4.
            /// </summary>
            KdCloseByManual = 4,
            /// <summary>
            /// Value 5.
            /// </summary>
            KdCloseByMrp = 5,
            /// <summary>
            /// Value 6.
            /// </summary>
            KdCloseByMerge = 6,
            /// <summary>
            /// Value 7.
            /// </summary>
            KdCloseBySplit = 7,
            /// <summary>
            /// Value 8, the highest value.
            /// </summary>
            KdCloseByBus = 8
        }

        /// <summary>
        /// 直接发料生产订单和委外订单缓存表中单据类型
        /// </summary>
        public enum Enu_PRD_DirectSendingOrderType
        {
            /// <summary>
            /// Zero means no order type.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// Value 1.
            /// </summary>
            MoOrder = 1,
            /// <summary>
            /// Value 2.
            /// </summary>
            SubOrder = 2
        }

        /// <summary>
        /// 直接发料生产订单和委外订单缓存表中行类型
        /// </summary>
        public enum Enu_PRD_DirectSendingRowType
        {
            /// <summary>
            /// No explicit value is given, so this member is 0.
            /// </summary>
            KdNone,
            /// <summary>
            /// 生产订单产品行
            /// </summary>
            InStock = 1,
            /// <summary>
            /// 生产订单领料行
            /// </summary>
            PickMtrl = 2
        }

        /// <summary>
        /// 领料状态
        /// </summary>
        public enum Enu_PRD_PickMtrlStaus
        {
            /// <summary>
            /// Zero means no pick status.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 未领料
            /// </summary>
            NoPickMtrl = 1,
            /// <summary>
            /// 部分领料
            /// </summary>
            PartPickMtrl = 2,
            /// <summary>
            /// 完全领料
            /// </summary>
            AllPickMtrl = 3,
            /// <summary>
            /// 超额领料
            /// </summary>
            ExcessPickMtrl = 4
        }

        /// <summary>
        /// 计划区枚举值
        /// </summary>
        public enum Enu_PlanAreaType
        {
            /// <summary>
            /// 初始化
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 计划销售区
            /// </summary>
            KdSal = 1,
            /// <summary>
            /// 计划生产区
            /// </summary>
            KdPrd = 2,
            /// <summary>
            /// 计划采购区
            /// </summary>
            KdPur = 3
        }

        /// <summary>
        /// Long flag word for plan BOM rows, using bits 1, 2 and 4.
        /// </summary>
        [Flags]
        public enum Enu_PlanBomRowExtendControl : long
        {
            /// <summary>
            /// 无控制标识
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 控制跳过非物料行的子件
            /// </summary>
            KdIsSkipChild = 1L,
            /// <summary>
            /// 控制跳过非物料行的子件库存行
            /// </summary>
            KdIsSkipStockRow = 2L,
            /// <summary>
            /// 控制是否物料货主初始化
            /// </summary>
            KdIsDefaultOwnerPl = 4L,
            Planner = 8L, // no evidence for its value: the next free number. (flags)
            AcceptVirtUMtrl = 16L, // 079 (CreateDelayDemandByVirtualMtrl.cs:113); no value for it in the tree: the next free bit
            GetVirtableUPartMtrl = 32L, // 079 (CreateDelayDemandByVirtualMtrl.cs:783); no value for it in the tree: the next free bit
            SplitedQuery_1 = 64L, // 079 (CreatePLBomPolicy.cs:398); no value for it in the tree: the next free bit
            ReplacePartRow = 128L, // 078 (PlanOrderService.cs:606); value without evidence: the next free bit
            SubBomRow = 256L, // 078 (PlanOrderService.cs:602); value without evidence: the next free bit
        }


        /// <summary>
        /// MRP-按需生产组织中计划方式
        /// </summary>
        public enum Enu_PlanMode
        {
            /// <summary>
            /// 表示库存型（非阶梯式MPS【主生产计划】计划）
            /// </summary>
            KdMTS = 0,
            /// <summary>
            /// 表示订单型（非阶梯式MRP计划）
            /// </summary>
            KdMTO = 1,
            /// <summary>
            /// 表示间接独立需求阶梯式计划
            /// </summary>
            KdIHT = 2,
            ATO = 3, // 079 (MrpDSDataUtil.cs:1613); no value for it in the tree: the next free number
        }

        /// <summary>
        /// 计划订单数据来源类型
        /// </summary>
        public enum Enu_PlanOrderDataSource
        {
            /// <summary>
            /// 初始化状态 self
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 运算模拟来源
            /// </summary>
            KdCreateByOperation = 1,
            /// <summary>
            /// 手工创建
            /// </summary>
            KdCreateByManual = 2,
            /// <summary>
            /// 拆分产生
            /// </summary>
            KdCreateBySplit = 3,
            /// <summary>
            /// 合并产生
            /// </summary>
            KdCreateByMerge = 4,
            MRP = 5, // 079 (CreateNetDemandPolicy.cs:660); no value for it in the tree: the next free number
            MrpCompute = 6, // 079 (ReleaseOrderLogicUnit.cs:276); no value for it in the tree: the next free number
            Generate = 7, // 078 (MPSScheduleCompute/MPSLogicUnitImpl/BuildScheduleLogicUnit.cs:1176); value without evidence: the next free number
        }


        /// <summary>
        /// 计划策略类型
        /// </summary>
        public enum Enu_PlanStrategy
        {
            /// <summary>
            /// KdMPS is 0, so an unset field reads as MPS. KdNone is 2, not 0.
            /// </summary>
            KdMPS = 0,
            /// <summary>
            /// Value 1.
            /// </summary>
            KdMRP = 1,
            /// <summary>
            /// Value 2. This is the only enum here whose "none" member is not zero.
            /// </summary>
            KdNone = 2,
            ByForecast = 3, // 079 (DeleteReserveLinkPolicy.cs:137); no value for it in the tree: the next free number
            NotForPlan = 4, // 079 (CreateNetDemandPolicy.cs:422); no value for it in the tree: the next free number
        }

        /// <summary>
        /// 物料齐套性分析类型
        /// </summary>
        public enum Enu_PrpmareMtrlBusinessType
        {
            /// <summary>
            /// Value 2 is reserved for shortage analysis. The separate Enu_SubPMBusinessType keeps
            /// 1 and 3 with the same meanings.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 齐套分析
            /// </summary>
            MatchAnalyse = 1,
            /// <summary>
            /// 短缺分析
            /// </summary>
            ShorTageAnalyse = 2,
            /// <summary>
            /// 欠料分析
            /// </summary>
            LackAnalyse = 3
        }

        /// <summary>
        /// 齐套性分析优先类型
        /// </summary>
        public enum Enu_PrpmareMtrlPriorityType
        {
            /// <summary>
            /// 无优先选项
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 按优先级顺序
            /// </summary>
            Priority = 1,
            /// <summary>
            /// 计划开始日期
            /// </summary>
            PlanStartDate = 2,
            /// <summary>
            /// 计划截止日期
            /// </summary>
            PlanFinishDate = 3
        }
        /// <summary>
        /// AQL levels are stored as characters 'A' (65) to 'Z' (90). The letters rise in the same
        /// order as the levels in the member names, so comparing the stored codes follows the name
        /// order.
        /// </summary>
        public enum Enu_QM_AQL
        {
            /// <summary>
            /// Value 'A'.
            /// </summary>
            F0_010 = 'A',
            /// <summary>
            /// Value 'B'.
            /// </summary>
            F0_015 = 'B',
            /// <summary>
            /// Value 'C'.
            /// </summary>
            F0_025 = 'C',
            /// <summary>
            /// Value 'D'.
            /// </summary>
            F0_040 = 'D',
            /// <summary>
            /// Value 'E'.
            /// </summary>
            F0_065 = 'E',
            /// <summary>
            /// Value 'F'.
            /// </summary>
            F0_10 = 'F',
            /// <summary>
            /// Value 'G'.
            /// </summary>
            F0_15 = 'G',
            /// <summary>
            /// Value 'H'.
            /// </summary>
            F0_25 = 'H',
            /// <summary>
            /// Value 'I'.
            /// </summary>
            F0_40 = 'I',
            /// <summary>
            /// Value 'J'.
            /// </summary>
            F0_65 = 'J',
            /// <summary>
            /// Value 'K'.
            /// </summary>
            F1_0 = 'K',
            /// <summary>
            /// Value 'L'.
            /// </summary>
            F1_5 = 'L',
            /// <summary>
            /// Value 'M'.
            /// </summary>
            F2_5 = 'M',
            /// <summary>
            /// Value 'N'.
            /// </summary>
            F4_0 = 'N',
            /// <summary>
            /// Value 'O'.
            /// </summary>
            F6_5 = 'O',
            /// <summary>
            /// Value 'P'.
            /// </summary>
            F10 = 'P',
            /// <summary>
            /// Value 'Q'.
            /// </summary>
            F15 = 'Q',
            /// <summary>
            /// Value 'R'.
            /// </summary>
            F25 = 'R',
            /// <summary>
            /// Value 'S'.
            /// </summary>
            F40 = 'S',
            /// <summary>
            /// Value 'T'.
            /// </summary>
            F65 = 'T',
            /// <summary>
            /// Value 'U'.
            /// </summary>
            F100 = 'U',
            /// <summary>
            /// Value 'V'.
            /// </summary>
            F150 = 'V',
            /// <summary>
            /// Value 'W'.
            /// </summary>
            F250 = 'W',
            /// <summary>
            /// Value 'X'.
            /// </summary>
            F400 = 'X',
            /// <summary>
            /// Value 'Y'.
            /// </summary>
            F650 = 'Y',
            /// <summary>
            /// Value 'Z', the last letter, so no further level fits this scheme.
            /// </summary>
            F1000 = 'Z'
        }

        /// <summary>
        /// 质检方案分析方法的类型——使用在质检方案分析方法中
        /// </summary>
        public enum Enu_QM_AnalysisMethod
        {
            /// <summary>
            /// Zero means no method is set.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 计数
            /// </summary>
            QtyAnalysis = 1,
            /// <summary>
            /// 计量
            /// </summary>
            QuaAnalysis = 2,
            /// <summary>
            /// 其它
            /// </summary>
            OtherAnalysis = 3,
            Qualitative = QuaAnalysis,
            Arithmetic = 4, // no evidence for its value: the next free number.
            GeographyFill = 5 // no evidence for its value: the next free number.
        }

        /// <summary>
        /// 质检方案适用类型
        /// </summary>
        public enum Enu_QM_BusinessType
        {
            /// <summary>
            /// Members are not declared in value order. Values 10 and 17 appear near the end, and
            /// 22–24 are unassigned.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 采购检验
            /// </summary>
            PurchaseInspect = 1,
            /// <summary>
            /// 委外检验
            /// </summary>
            OutSourceInspect = 2,
            /// <summary>
            /// 产品检验
            /// </summary>
            ProductInspect = 3,
            /// <summary>
            /// 库存调整检验
            /// </summary>
            StockInspect = 4,
            /// <summary>
            /// 自制半成品检验单
            /// </summary>
            ZZProcInspect = 5,
            /// <summary>
            /// 委外加工
            /// </summary>
            WWProcInspect = 6,
            /// <summary>
            /// 客退检验
            /// </summary>
            ReturnInspect = 7,
            /// <summary>
            /// Value 8.
            /// </summary>
            DeliveryInspect = 8,
            /// <summary>
            /// Value 9.
            /// </summary>
            PrdLineInspect = 9,
            /// <summary>
            /// wms采购检验
            /// </summary>
            WMSPurchaseInspect = 11,
            /// <summary>
            /// wms委外检验
            /// </summary>
            WMSOutSourceInspect = 12,
            /// <summary>
            /// wms生产领退料检验
            /// </summary>
            WMSPrdPickRetInspect = 13,
            /// <summary>
            /// wmsPOS退货单
            /// </summary>
            WMSMisCellInspect = 14,
            /// <summary>
            /// WMS委外领退料检验
            /// </summary>
            WMSSubPickRetInspect = 15,
            /// <summary>
            /// 调拨检验
            /// </summary>
            WMSTransInInspect = 16,
            /// <summary>
            /// 退调检验
            /// </summary>
            WMSTransRetInspect = 18,
            /// <summary>
            /// 托工加工
            /// </summary>
            WMSOEMInInspect = 19,
            /// <summary>
            /// Value 17. It is declared after 19 but fills the gap between 16 and 18.
            /// </summary>
            WMSReturnInspect = 17,
            /// <summary>
            /// Value 10. It is declared late but sits between 9 and 11.
            /// </summary>
            EntrustedInspect = 10,
            /// <summary>
            /// Value 20.
            /// </summary>
            OtherInspect = 20,
            /// <summary>
            /// Value 21.
            /// </summary>
            ProcessInspect = 21,
            /// <summary>
            /// Value 25.
            /// </summary>
            ReturnMtrlInspect = 25,
            /// <summary>
            /// Value 26, the highest in use.
            /// </summary>
            SubRtnMtrlInspect = 26
        }

        /// <summary>
        /// 质检方案比较符号类型——使用在质检方案的抽样方式的汇总
        /// </summary>
        public enum Enu_QM_CompareSymbol
        {
            /// <summary>
            /// Zero means no comparison is set.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// Value 1.
            /// </summary>
            Equal = 1,
            /// <summary>
            /// Value 2.
            /// </summary>
            More = 2,
            /// <summary>
            /// Value 3.
            /// </summary>
            MoreOrEqual = 3,
            /// <summary>
            /// Value 4.
            /// </summary>
            Less = 4,
            /// <summary>
            /// Value 5.
            /// </summary>
            LessOrEqual = 5,
            /// <summary>
            /// Value 6.
            /// </summary>
            Unequal = 6,
            /// <summary>
            /// Value 7. This is the only comparison that needs two bounds.
            /// </summary>
            Between = 7
        }

        /// <summary>
        /// 缺陷级别类型
        /// </summary>
        public enum Enu_QM_DefectLevel
        {
            /// <summary>
            /// 初始化
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 致命缺陷
            /// </summary>
            DeadlyDefect = 1,
            /// <summary>
            /// 严重缺陷
            /// </summary>
            SeriousDefect = 2,
            /// <summary>
            /// 一般缺陷
            /// </summary>
            LightDefect = 3
        }

        /// <summary>
        /// 检验水平类型
        /// </summary>
        public enum Enu_QM_InspectLevel
        {
            /// <summary>
            /// Zero means no level is set.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 一次计数抽样方案； 使用表S-1（样本量字码）；使用表S-2（一次抽样方案,使用一次抽样检验程序）
            /// </summary>
            FS1 = 1,
            /// <summary>
            /// 二次计数抽样方案； 使用表S-1（样本量字码）；使用表S-3（二次抽样方案,使用二次抽样检验程序）
            /// </summary>
            FS2 = 2,
            /// <summary>
            /// 五次计数抽样方案； 使用表S-1（样本量字码）；使用表S-4（五次抽样方案,使用五次抽样检验程序）
            /// </summary>
            FS3 = 3,
            /// <summary>
            /// 多次计数抽样方案； 使用表S-1（样本量字码）；使用表S-5（多次抽样方案,使用多次抽样检验程序）
            /// </summary>
            FS4 = 4,
            /// <summary>
            /// 一次计数抽样方案； 使用表C-1（样本量字码）；使用表C-2（一次抽样方案,使用一次抽样检验程序）
            /// </summary>
            FC1 = 5,
            /// <summary>
            /// 二次计数抽样方案； 使用表C-1（样本量字码）；使用表S-3（二次抽样方案,使用二次抽样检验程序）
            /// </summary>
            FC2 = 6,
            /// <summary>
            /// 五次计数抽样方案； 使用表C-1（样本量字码）；使用表S-4（五次抽样方案,使用五次抽样检验程序）
            /// </summary>
            FC3 = 7,
        }

        /// <summary>
        /// 质检结果 
        /// </summary>
        public enum Enu_QM_InspectResult
        {
            /// <summary>
            /// Zero means no result. Reserve (3) is a pending result, not an empty one.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 合格
            /// </summary>
            Qualified = 1,
            /// <summary>
            /// 不合格
            /// </summary>
            Unqualified = 2,
            /// <summary>
            /// 待定
            /// </summary>
            Reserve = 3
        }

        /// <summary>
        /// 抽样方式的类型——质检单界面的独立样本类型
        /// </summary>
        public enum Enu_QM_InspectType
        {
            /// <summary>
            /// Zero means no inspect type.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 采购检验
            /// </summary>
            IncInspect = 1,
            /// <summary>
            /// 产品检验
            /// </summary>
            PrdInspect = 2,
            /// <summary>
            /// 库存调整检验
            /// </summary>
            StkInspect = 3,
            /// <summary>
            /// 自制半成品检验单
            /// </summary>
            ZZProcInspect = 4,
            /// <summary>
            /// 委外加工检验
            /// </summary>
            WWProcInspect = 5,
            /// <summary>
            /// 退库检验
            /// </summary>
            ReturnInspect = 6,
            /// <summary>
            /// 委外入库
            /// </summary>
            DeliveryInspect = 7,
            /// <summary>
            /// Value 8.
            /// </summary>
            PrdLineInspect = 8,
            /// <summary>
            /// 托工加工
            /// </summary>
            EntrustedInspect = 9,
            /// <summary>
            /// 其它检验
            /// </summary>
            OntherInspect = 10,
            /// <summary>
            /// 仓库管理
            /// </summary>
            WMSInspect = 11,
            /// <summary>
            /// 工序流转
            /// </summary>
            ProcessInspect = 12,
            /// <summary>
            /// 退料检验
            /// </summary>
            ReturnMtrlInspect = 13,
            /// <summary>
            /// 委外退料检验
            /// </summary>
            SubRtnMtrlInspect = 14
        }

        /// <summary>
        /// 质检单的状态
        /// </summary>
        public enum Enu_QM_QCStatus
        {
            /// <summary>
            /// Zero means no status. Statuses 1 to 3 run in order.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 计划状态
            /// </summary>
            QCPlan = 1,
            /// <summary>
            /// 执行中状态
            /// </summary>
            QCStart = 2,
            /// <summary>
            /// 完成状态
            /// </summary>
            QCFinish = 3
        }

        /// <summary>
        /// 样本破坏时责任方类型
        /// </summary>
        public enum Enu_QM_SampleDamageResponsible
        {
            /// <summary>
            /// Zero means no responsible party is recorded.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 我方
            /// </summary>
            OurPart = 1,
            /// <summary>
            /// 供应商
            /// </summary>
            Provider = 2
        }

        /// <summary>
        /// 抽样方式的类型
        /// </summary>
        public enum Enu_QM_SampleType
        {
            /// <summary>
            /// Zero means no sample type.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 全检
            /// </summary>
            AllInspect = 1,
            /// <summary>
            /// 固定数量
            /// </summary>
            FixQty = 2,
            /// <summary>
            /// 百分比抽样
            /// </summary>
            PercentSample = 3,
            /// <summary>
            /// 国标抽样
            /// </summary>
            GBSample = 4,
            /// <summary>
            /// 自定义抽样
            /// </summary>
            CustomSample = 5,
            /// <summary>
            /// 按公式抽样
            /// </summary>
            Expression = 6
        }

        /// <summary>
        /// 宽严等级
        /// </summary>
        public enum Enu_QM_StrictLevel
        {
            /// <summary>
            /// 正常检验
            /// </summary>
            NormalInspect = 'A',
            /// <summary>
            /// 加严检验
            /// </summary>
            TightenInspect = 'B',
            /// <summary>
            /// 放宽检验
            /// </summary>
            ReduceInspect = 'C'
        }

        /// <summary>
        /// 检验耗时时间的单位的类型
        /// </summary>
        public enum Enu_QM_TimeUnit
        {
            /// <summary>
            /// Units are not ordered by size: Day is 1, Minutes 2 and Hour 3. Do not compare them
            /// by value.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 天
            /// </summary>
            Day = 1,
            /// <summary>
            /// 分钟
            /// </summary>
            Minutes = 2,
            /// <summary>
            /// 小时
            /// </summary>
            Hour = 3
        }

        /// <summary>
        /// 质检方案使用策略类型——使用在质检方案的接受策略类型
        /// </summary>
        public enum Enu_QM_UsePolicy
        {
            /// <summary>
            /// 接受
            /// </summary>
            Accept = 'A',
            /// <summary>
            /// 让步接受
            /// </summary>
            YieldAccept = 'B',
            /// <summary>
            /// 返修
            /// </summary>
            Repair = 'C',
            /// <summary>
            /// 报废
            /// </summary>
            Scrap = 'D',
            /// <summary>
            /// 选取合格品
            /// </summary>
            SelectAllQc = 'E',
            /// <summary>
            /// 拒收
            /// </summary>
            Reject = 'F',
            /// <summary>
            /// 缺陷品检验
            /// </summary>
            Defect = 'G',
            /// <summary>
            /// 报废
            /// </summary>
            MtrlScrap = 'H',
            /// <summary>
            /// 工序流转卡法
            /// </summary>
            ProcScrap = 'I',
            /// <summary>
            /// 返修
            /// </summary>
            ReMade = 'J',
            /// <summary>
            /// 来料缺陷检验
            /// </summary>
            IncDefect = 'M',
            /// <summary>
            /// 生产缺陷
            /// </summary>
            ProDefect = 'N',
            A = Accept,
            B = YieldAccept,
            C = Repair,
            D = Scrap,
            E = SelectAllQc,
            F = Reject,
            G = Defect,
            H = MtrlScrap,
            I = ProcScrap,
            J = ReMade
        }

        /// <summary>
        /// 追溯的类型
        /// </summary>
        public enum Enu_QT_LeafType
        {
            /// <summary>
            /// 无数据
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 批号
            /// </summary>
            Lot = 1,
            /// <summary>
            /// 序列号
            /// </summary>
            Serial = 2,
            /// <summary>
            /// 其他
            /// </summary>
            Other = 3
        }

        /// <summary>
        /// 匹配方式的类型
        /// </summary>
        public enum Enu_QT_MatchMode
        {
            /// <summary>
            /// Zero means no match mode.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 直接匹配
            /// </summary>
            Direct = 1,
            /// <summary>
            /// 依目标单单据类型匹配
            /// </summary>
            ByTargetForm = 2,
            /// <summary>
            /// 依目标单来源单据类型匹配
            /// </summary>
            ByTargetSourceForm = 3,
            /// <summary>
            /// 依数据来源单据类型匹配
            /// </summary>
            BySourceForm = 4,
            /// <summary>
            /// 自定义实现
            /// </summary>
            Custom = 5,
            /// <summary>
            /// 按关联数量字段分解
            /// </summary>
            ByLinkField = 6,
            /// <summary>
            /// 依据汇报单
            /// </summary>
            ByOpReport = 7
        }

        /// <summary>
        /// 追溯类型 
        /// </summary>
        public enum Enu_QT_TraceType
        {
            /// <summary>
            /// 初始化的时候是空的
            /// </summary>
            KdNone = 0,

            /// <summary>
            /// 批号追溯
            /// </summary>
            Lot = 1,

            /// <summary>
            /// 序列号追溯
            /// </summary>
            Serial = 2,

            /// <summary>
            /// 批序列号追溯
            /// </summary>
            LotSerial = 3,

            /// <summary>
            /// 单序列号追溯
            /// </summary>
            SingleSerial = 7
        }

        /// <summary>
        /// 追溯方向
        /// </summary>
        public enum Enu_QT_TraceWay
        {
            /// <summary>
            /// Zero means no direction.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 正向追溯
            /// </summary>
            Forward = 1,
            /// <summary>
            /// 反向追溯
            /// </summary>
            Back = 2
        }

        /// <summary>
        /// 需求计划计算
        /// </summary>
        public enum Enu_REMDPPolicyScheduleStyle
        {
            /// <summary>
            /// 提前时间
            /// </summary>
            KdForwardScheduleMode = 0,
            /// <summary>
            /// 滞后时间
            /// </summary>
            KdBackwardScheduleMode = 1
        }
        /// <summary>
        /// 查询时点
        /// </summary>
        public enum Enu_REMQueryTimepoint
        {
            /// <summary>
            /// 执行逻辑前
            /// </summary>
            BeforeExecuteLogicUnit = 1,
            /// <summary>
            /// 执行逻辑参数后
            /// </summary>
            AfterExecuteLogicUnit = 2
        }

        /// <summary>
        /// 逆向计划订单CHType修改的类型
        /// </summary>
        public enum Enu_ROCHType
        {
            /// <summary>
            /// 没有变化
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 新增单据（产生了退料单删除的记录）
            /// </summary>
            AddNew = 1,
            /// <summary>
            /// 修改了单据（产生了退料单修改的记录——数量、日期等）
            /// </summary>
            Change = 2,
            /// <summary>
            /// 数据发生变化的单据类型
            /// </summary>
            Changed = 3
        }

        /// <summary>
        /// 委外订单领料的汇总类型
        /// </summary>
        public enum Enu_ROESRSummaryBasic
        {
            /// <summary>
            /// Zero means no summary basis.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 根据物料和委外供应商汇总
            /// </summary>
            SupplierAndMtrl = 1,
            /// <summary>
            /// 根据物料汇总
            /// </summary>
            Material = 2
        }

        /// <summary>
        /// 委外订单管控错误明细表的错误类型
        /// </summary>
        public enum Enu_ROPMCtrlItem
        {
            /// <summary>
            /// 没有错误
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 所有物料
            /// </summary>
            AllMtrl = 1,
            /// <summary>
            /// 非倒冲物料
            /// </summary>
            NoBackFlushMtrl = 2,
            /// <summary>
            /// 关键物料
            /// </summary>
            KeyMtrl = 3,
            PickedPcsDiff = 4 // no evidence for its value: the next free number.
        }

        /// <summary>
        /// 逆向订单的关闭状态
        /// </summary>
        public enum Enu_RO_CloseStatus
        {
            /// <summary>
            /// 未关闭
            /// </summary>
            KdNonClosed = 'A',
            /// <summary>
            /// 已关闭
            /// </summary>
            KdClosed = 'B',
            /// <summary>
            /// 手工关闭
            /// </summary>
            KdCloseByManual = 'C',
            /// <summary>
            /// 业务关闭
            /// </summary>
            KdCloseByBus = 'D'
        }

        /// <summary>
        /// 计划订单下达
        /// </summary>
        public enum Enu_ReleaseType
        {
            /// <summary>
            /// 默认
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 生产订单
            /// </summary>
            Mo = 1,
            /// <summary>
            /// 委外订单
            /// </summary>
            SubRequest = 2,
            /// <summary>
            /// 采购申请单
            /// </summary>
            PurChase = 3,
            /// <summary>
            /// 托工加工
            /// </summary>
            OrgEnTrust = 4,
            /// <summary>
            /// 直接下达生产订单带产线入参
            /// </summary>
            ProductLine = 5,
            // 057: the same release targets under other names (production order, subcontract requisition, purchase, production line)
            MoOrder = Mo,
            ProOrder = Mo,
            SubReqOrder = SubRequest,
            SubOrder = SubRequest,
            PurChaseOrder = PurChase,
            Purchase = PurChase,
            ProductionLine = ProductLine,
            // 079 CreateROPNetDemandPolicy.cs:190-207 picks these by material type: self-made/virtual/configured -> FirmPlanned,
            // outsourced (031 BOSEnums.cs:533, 3) -> Confirmed, bought-in -> Firmed; release code handles only Mo/SubRequest/PurChase
            Confirmed = SubRequest,
            FirmPlanned = Mo,
            Firmed = PurChase,
            Instock = 9, // 079 (MrpDSDataUtil.cs:475); no value for it in the tree: the next free number
            MRPReleaseType = 10, // 079 (SODataPolicy.cs:263); no value for it in the tree: the next free number
            MTO = 11, // 079 (WORDataPolicy.cs:230); no value for it in the tree: the next free number
            New = 12, // 079 (CreatePLCobyPolicy.cs:59); no value for it in the tree: the next free number
            NoPlan = 13, // 079 (MrpDSDataUtil.cs:478); no value for it in the tree: the next free number
            NotSubOrderPo = 14, // 079 (MrpNetCalcUtil.cs:288); no value for it in the tree: the next free number
            O = 15, // 079 (ReleaseOrderLogicUnit.cs:98); no value for it in the tree: the next free number
            Outside = 16, // 079 (CreateDelayDemandByVirtualMtrl.cs:911); no value for it in the tree: the next free number
            Plan = 18, // 079 (MrpDSDataUtil.cs:472); no value for it in the tree: the next free number
            SubPurchase = 20, // 079 (MrpNetCalcUtil.cs:301); no value for it in the tree: the next free number
            WBTZ_81 = 22, // 079 (CreatePLBomPolicy.cs:162); no value for it in the tree: the next free number
            ATO = 23, // 057 (PlBatchEditPlugIn.FieldChanges.cs:62); value without evidence: the next free number
            PACK = 24, // 057 (PlBatchEditPlugIn.FieldChanges.cs:63); value without evidence: the next free number
            Assemble = 25, // 057 (PlBatchEditPlugIn.DeleteAndDefaults.cs:177); value without evidence: the next free number
            JI = 26, // 057 (PlanOrderEdit.DefaultsAndFilters.cs:61); value without evidence: the next free number
            ZI = 27, // 057 (PlanOrderEdit.DefaultsAndFilters.cs:62); value without evidence: the next free number
            CI = 28, // 057 (PlanOrderEdit.DefaultsAndFilters.cs:63); value without evidence: the next free number
            Happened = 29, // 057 (MasterPlanApproval.cs:994); value without evidence: the next free number
            VirtualMaterial = 30, // 057 (MasterPlanApproval.cs:988); value without evidence: the next free number
            ProductEnu = 31, // 057 (PlanOrderEdit.AuxPropFilters.cs:326); value without evidence: the next free number
            ReleaseEnu = 32, // 057 (PlanOrderEdit.AuxPropFilters.cs:341); value without evidence: the next free number
            OutstockEnu = 33, // 057 (PlanOrderEdit.AuxPropFilters.cs:355); value without evidence: the next free number
            InstockEnu = 34, // 057 (PlanOrderEdit.AuxPropFilters.cs:361); value without evidence: the next free number
            ManProdOrderONLY = 35, // 057 (PlBatchEditPlugIn.FieldLocks.cs:461); value without evidence: the next free number
            ReworkOrder = 36, // 057 (PlBatchEditPlugIn.FieldLocks.cs:460); value without evidence: the next free number
            ProductByFill = 37, // 057 (PlanOrderEdit.ReleaseTypes.cs:206); value without evidence: the next free number
            ProductByFeed = 38, // 057 (PlanOrderEdit.ReleaseTypes.cs:209); value without evidence: the next free number
            SMTProduction = 39, // 057 (PlanOrderEdit.FieldChanges.cs:145); value without evidence: the next free number
            SCLSCDJH = 40, // 057 (PlanOrderSplitForm.cs:351); value without evidence: the next free number
            PPBOM = 41, // 079 (FODataPolicy.cs:299: a store-out organisation releases the demand as PPBOM); no value for it in the tree: the next free number
            COMMISSION = 42, // 078 (PlanOrder/AbstractBaseRelease.cs:384); value without evidence: the next free number
            EntrustReservation = 43, // 078 (PlanOrder/ReleaseMo.cs:1429); value without evidence: the next free number
            INPRODUCE = 44, // 078 (MergeService.cs:677); value without evidence: the next free number
            INPRODUCEBYECN = 45, // 078 (MergeService.cs:700); value without evidence: the next free number
            INSUBCON = 46, // 078 (MergeService.cs:690); value without evidence: the next free number
            INTRUSTPRODUCE = 47, // 078 (MergeService.cs:684); value without evidence: the next free number
            PRODUCT = 48, // 078 (PlanOrder/AbstractBaseRelease.cs:392); value without evidence: the next free number
            Plan_Order = 49, // 078 (MPSScheduleCompute/MPSLogicUnitImpl/BuildScheduleLogicUnit.cs:1162); value without evidence: the next free number
            REM = 50, // 078 (ReleaseService.cs:165); value without evidence: the next free number
            SelfCombine = 51, // 078 (ReleaseService.cs:52); value without evidence: the next free number
        }

        /// <summary>
        /// 替代料替代策略类型
        /// </summary>
        public enum Enu_ReplaceStrategy
        {
            /// <summary>
            /// Zero means no strategy.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// Value 1.
            /// </summary>
            KdFixed = 1,
            /// <summary>
            /// Value 2.
            /// </summary>
            KdSingle = 2,
            /// <summary>
            /// Value 3. KdSingle | KdFixed is also 3, which is why the single-and-fixed case has
            /// its own value 4 instead of being built by OR.
            /// </summary>
            KdSpecified = 3,
            /// <summary>
            /// 替代方式=KdSingle and 替代类型=KdFixed
            /// </summary>
            kdSingleAndFixed = 4,
            BreakRelationMaterial = 5, // 079 (NetCalcLogicUnit.cs:671); no value for it in the tree: the next free number
            ByRate = 6, // 079 (AbstractPPBomSubStrategy.cs:855); no value for it in the tree: the next free number
            FixedPriority = 7, // 079 (NetCalcCsdSubsItem.cs:1251); no value for it in the tree: the next free number
            NOTSUBS = 8, // 079 (NetCalcCsdSubsItem.cs:1236); no value for it in the tree: the next free number
            UnFixed = 9, // 079 (NetCalcCsdSubsItem.cs:1292); no value for it in the tree: the next free number
            Unknow = 10, // 079 (CreateNetDemandPolicy.cs:165); no value for it in the tree: the next free number
            Replace = 11, // 078 (MrpDSDataService.cs:842); value without evidence: the next free number
        }

        /// <summary>
        /// 替代料的替代类型
        /// </summary>
        public enum Enu_ReplaceType
        {
            /// <summary>
            /// Zero means no replace type.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// Value 1.
            /// </summary>
            KdReplaced = 1,
            /// <summary>
            /// Value 2.
            /// </summary>
            KdDisplaced = 2,
            /// <summary>
            /// 替代方式=KdSpecified时，存储替代料标准用量的比率
            /// </summary>
            zenvaTraDemandRate = 3,
            MainReplace = 4, // 079 (CreateNetDemandPolicy.cs:166); no value for it in the tree: the next free number
            NetDemandRate = 5, // 079 (AbstractPPBomSubStrategy.cs:881); no value for it in the tree: the next free number
            ProportionSplit = 6, // 079 (NetCalcCsdSubsItem.cs:1273); no value for it in the tree: the next free number
            SubFixed = 7, // 079 (NetCalcCsdSubsItem.cs:1257); no value for it in the tree: the next free number
            SubSingle = 8, // 079 (NetCalcCsdSubsItem.cs:92); no value for it in the tree: the next free number
        }
        /// <summary>
        /// 需求的类型
        /// </summary>
        public enum Enu_RequestType
        {
            /// <summary>
            /// 初始化值
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 间接需求
            /// </summary>
            KdRelativeRequest = 1,
            /// <summary>
            /// 独立需求
            /// </summary>
            KdIndependRequest = 2,
            MPS = 3, // 079 (GetDemandDataLogicUnit.cs:131); no value for it in the tree: the next free number
        }

        /// <summary>
        /// 预留关系查看的来源类型
        /// </summary>
        public enum Enu_ReserveViewSourceType
        {
            /// <summary>
            /// 记录
            /// </summary>
            KdReserve = 0,
            /// <summary>
            /// 查询
            /// </summary>
            KdReserveQuery = 1
        }

        /// <summary>
        /// Control of returned items. It uses the same values 1 to 3 as Enu_ControlStrength.
        /// </summary>
        public enum Enu_RetItemControl
        {
            /// <summary>
            /// Zero means no control is set.
            /// </summary>
            KdNone = 0,

            /// <summary>
            /// 如库存量＝0，则还可继续操作，否则不允许
            /// </summary>
            KDWipIsZero = 1,

            /// <summary>
            /// 如受控制，则库存量＞0，则不允许继续操作
            /// </summary>
            KDWipIsScope = 2,

            /// <summary>
            /// 完全不控制
            /// </summary>
            KDWipNoControl = 3
            

        }

        /// <summary>
        /// 退料类型枚举
        /// </summary>
        public enum Enu_ReturnMtrType
        {
            /// <summary>
            /// Zero means no return type.
            /// </summary>
            KdNone = 0,

            /// <summary>
            /// Value 1.
            /// </summary>
            YieldReturnMtr = 1,

            /// <summary>
            /// 来料不良退料
            /// </summary>
            IncomingBadReturnMtr = 2,

            /// <summary>
            /// Value 3.
            /// </summary>
            PooroperationsReturnMtr = 3,
        }

        /// <summary>
        /// 规则类型
        /// </summary>
        public enum Enu_RuleType
        {
            /// <summary>
            /// Zero means no rule type.
            /// </summary>
            KdNone =0,
            /// <summary>
            /// 计算公式
            /// </summary>
            ForMula=1,
            /// <summary>
            /// 操作
            /// </summary>
            Operation=2,
            /// <summary>
            /// 约束条件
            /// </summary>
            Constraint=3
        }

        /// <summary>
        /// SFC规则中接口的写回类型
        /// </summary>
        public enum Enu_SFCWriteBackType
        {
            /// <summary>
            /// 累计
            /// </summary>
            KdAccumulation = 'A',
            /// <summary>
            /// 减计
            /// </summary>
            kdSubtraction = 'B',
            /// <summary>
            /// 更新
            /// </summary>
            kdUpdating = 'C'
        }

        /// <summary>
        /// SFS消息处理状态
        /// </summary>
        public enum Enu_SFSMsgHandledType
        {
            /// <summary>
            /// 当前处理信息
            /// </summary>
            CurrentHandleMessages = 'A',
            /// <summary>
            /// 不处理的消息
            /// </summary>
            NoHandleMessages = 'B'
        }

        /// <summary>
        /// SFS消息类型
        /// </summary>
        public enum Enu_SFSMsgType
        {
            /// <summary>
            /// 执行写作业系统,将一个操作作为一条消息记录到队列中
            /// </summary>
            KdWriteOpPlan = 'A',
            /// <summary>
            /// 告警处理
            /// </summary>
            kdAlert = 'B',
            /// <summary>
            /// 写设备状态
            /// </summary>
            kdWriteEquipment = 'D'
        }

        /// <summary>
        /// 委外发料总表的领料状态
        /// </summary>
        public enum Enu_SUB_PickMtrlStaus
        {
            /// <summary>
            /// Zero means no status.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 未发
            /// </summary>
            NoPickMtrl = 1,
            /// <summary>
            /// 部分发料
            /// </summary>
            PartPickMtrl = 2,
            /// <summary>
            /// 已发
            /// </summary>
            AllPickMtrl = 3,
            /// <summary>
            /// 超发
            /// </summary>
            ExcessPickMtrl = 4
        }

        /// <summary>
        /// 委外订单状态的操作数字
        /// </summary>
        public enum Enu_SUB_StatusOperationNumber
        {
            /// <summary>
            /// Negative values undo the forward step of the same magnitude. For example, TORELEASE
            /// is 3 and UNDOTORELEASE is -3. Unlike the production order enum, there are no start
            /// operations (4 or -4).
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 审核
            /// </summary>
            AUDIT = 10,
            /// <summary>
            /// 关闭
            /// </summary>
            TOCLOSE = 6,
            /// <summary>
            /// 完工
            /// </summary>
            TOFINISH = 5,
            /// <summary>
            /// 计划确认
            /// </summary>
            TOPLANCONFIRM = 2,
            /// <summary>
            /// 下达
            /// </summary>
            TORELEASE = 3,

            /// <summary>
            /// 反完工
            /// </summary>
            UNDOTOFINISH = -5,
            /// <summary>
            /// 反下达到计划
            /// </summary>
            UNDOTOPLAN = -1,
            /// <summary>
            /// 反计划确认
            /// </summary>
            UNDOTOPLANCONFIRM = -2,
            /// <summary>
            /// 反下达
            /// </summary>
            UNDOTORELEASE = -3
        }

        /// <summary>
        /// 损耗类型
        /// </summary>
        public enum Enu_ScrapRateType
        {
            /// <summary>
            /// kdDefault and kdByMultiply both hold 1, so they are equal. A stored 1 parses to one
            /// name only.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 默认
            /// </summary>
            kdDefault = 1,
            /// <summary>
            /// 投料率
            /// </summary>
            kdByMultiply = 1,
            /// <summary>
            /// 损耗率
            /// </summary>
            kdByDivide = 2,
            FowardCalc = kdByDivide, // divides by (1 - rate/100), as 022 CreatePlBomUtil computes it
            Add = 3, // 079 (CreatePLBomPolicy.cs:504); no value for it in the tree: the next free number
            BasicQuantity = 4, // 079 (DemandQueueBuilder.cs:785); no value for it in the tree: the next free number
            Bill = 5, // 079 (CreateDelayDemandByGrapDemand.cs:205); no value for it in the tree: the next free number
            Download = 6, // 079 (AbstractDelayDemandStrategy.cs:360); no value for it in the tree: the next free number
            ERP = 7, // 079 (CreateDelayDemandBySubsMtrl.cs:1348); no value for it in the tree: the next free number
            FixScrapRate = 8, // 079 (MrpDSDataUtil.cs:648); no value for it in the tree: the next free number
            Loss = 9, // 079 (CreateDelayDemandByPPBomSub.cs:1151); no value for it in the tree: the next free number
            Plan = 10, // 079 (CreateDelayDemandBySubsMtrl.cs:1322); no value for it in the tree: the next free number
            Scrap = 11, // 079 (CreateDelayDemandByPPBomSub.cs:1158); no value for it in the tree: the next free number
            Sum = 12, // 079 (CreateDelayDemandByVirtualMtrl.cs:401); no value for it in the tree: the next free number
            BaseRate = 13, // 057 (CascadeDataManage.cs:629); value without evidence: the next free number
            STScrapRateType = 14, // 057 (PPBomAdjustEdit.cs:833); value without evidence: the next free number
            Yield = 15, // 057 (CascadeUpdateBill.cs:685); value without evidence: the next free number
            倒扣 = 16, // 057 (ReverseView.Cascade.cs:315); value without evidence: the next free number
            正扣 = 17, // 057 (ReverseView.Cascade.cs:341); value without evidence: the next free number
            BeforUseQtyBom = 18, // 078 (CascadeAdj/CascadeCalcLogic/CascadeCalDataManage.cs:764); value without evidence: the next free number
            BothSide = 19, // 078 (ReserveLinkService.ParentDemandQty.cs:468); value without evidence: the next free number
            DIVISION_BYa1 = 20, // 078 (Reserve/ReserveDataService.ConvertLogsAndExpandQty.cs:306); value without evidence: the next free number
            DenominatorScrapRate = 21, // 078 (CascadeAdjustService.cs:581); value without evidence: the next free number
            Enu_ScrapRateType2 = 22, // 078 (Reserve/PPBomCreateAction/AbsPPBomCreateLinkAction.cs:878); value without evidence: the next free number
            MULTIPLY_BY1 = 23, // 078 (Reserve/ReserveDataService.ConvertLogsAndExpandQty.cs:382); value without evidence: the next free number
            MergeBilateralSuffering = 24, // 078 (PlanOrderService.cs:1295); value without evidence: the next free number
            StandScrapRate = 25, // 078 (CascadeAdjustService.cs:555); value without evidence: the next free number
        }

        /// <summary>
        /// Sequence grouping for numbering.
        /// </summary>
        public enum Enu_SeqType
        {
            /// <summary>
            /// Zero means no grouping.
            /// </summary>
            KdNone=0,
            /// <summary>
            /// 按生产订单
            /// </summary>
            KdByMO =1,
            /// <summary>
            /// 按生产订单分录
            /// </summary>
            KdByMoAndEntry =2,
            /// <summary>
            ///按生产Bom
            /// </summary>
            KdByPPBom =3,
            /// <summary>
            /// 按生产Bom分录
            /// </summary>
            KdByPPBomAndEntry =4
        }

        /// <summary>
        /// Subcontract order type. The values 0 to 2 match Enu_MoBillType.
        /// </summary>
        public enum Enu_SubBillType
        {
            /// <summary>
            /// 空置
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 标准委外单据
            /// </summary>
            StdSubType = 1,
            /// <summary>
            /// 逆向委外订单
            /// </summary>
            ReturnSubType = 2
        }
        /// <summary>
        /// Value 2 is not assigned here. 1 and 3 keep the meanings they have in
        /// Enu_PrpmareMtrlBusinessType.
        /// </summary>
        public enum Enu_SubPMBusinessType
        {
            /// <summary>
            /// Zero means no business type.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 齐套分析
            /// </summary>
            MatchAnalyse = 1,
            /// <summary>
            /// 欠料分析
            /// </summary>
            LackAnalyse = 3,
            /// <summary>
            /// 调拨分析
            /// </summary>
            TransAnalyse = 4
        }

        /// <summary>
        /// 调拨供料方获取物料的方式
        /// </summary>
        public enum Enu_SubPMTranslatePolicy
        {
            /// <summary>
            /// Zero means no policy. For TransByTotalMatch, take a gross demand of 100, subcontract
            /// stock of 30 and own usage of 20: min((100 - 30) + 20, 100) = 90.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 喂养委外现有库存量
            /// </summary>
            FeedSubStk = 1,
            /// <summary>
            /// 按本单据已经调拨出来的物料进行喂养
            /// </summary>
            FeedTransQty = 2,
            /// <summary>
            /// 调拨物料用量=min（(该种物料毛需求-委外现有库存)+本单位用量，该种物料的毛需求）
            /// </summary>
            TransByTotalMatch = 3
        }

        /// <summary>
        /// Ways of getting net demand and supply. 0 is the default of an unset field.
        /// </summary>
        public enum Enu_SubPlanNetCaclStyle
        {
            /// <summary>
            /// 有直接需求取直接需求
            /// </summary>
            KdIndDemandMode = 0,
            /// <summary>
            /// 获取最顶层需求
            /// </summary>
            KdGetTopDemandMode = 1,
            /// <summary>
            /// 获取父需求
            /// </summary>
            KdGetParentDemandMode = 2,
            /// <summary>
            /// 获取聚合子件层级需求
            /// </summary>
            KdPartDemandMode = 3,
            /// <summary>
            /// 获取现有库存
            /// </summary>
            KdInventoryMode = 4,
            /// <summary>
            /// 获取供应生产订单或委外订单
            /// </summary>
            KdInWorkMode = 5,
            /// <summary>
            /// 获取供应计划订单
            /// </summary>
            KdAfterNetCalcMode = 6,
            /// <summary>
            /// 获取供应调拨
            /// </summary>
            KdGetTransferDirect = 7
        }

        /// <summary>
        ///采购计划单和委外整单关联关系类型
        /// </summary>
        public enum Enu_SubPurDataRelate
        {
            /// <summary>
            /// Zero means no relation.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 转换关联关系
            /// </summary>
            ConvertRelate = 1,
            /// <summary>
            /// 采购订单关系
            /// </summary>
            PurOrderRelate = 2
        }

        /// <summary>
        /// 替代料的供应规则类型
        /// </summary>
        public enum Enu_SupplyRuleType
        {
            /// <summary>
            /// Zero means no supply rule.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 跨仓取料
            /// </summary>
            KdCrossOrgPick = 1,
            /// <summary>
            /// 跨仓入库
            /// </summary>
            KdCrossOrgInstock = 2,
            /// <summary>
            /// 跨仓调拨
            /// </summary>
            KdCrossOrgTransfer = 3,
            InternalTransfer = 4, // 079 (CreateNetDemandPolicy.cs:1160); no value for it in the tree: the next free number
            DemandOrg = 5, // 078 (MPSScheduleCompute/MPSLogicUnitImpl/BuildScheduleLogicUnit.cs:1084); value without evidence: the next free number
            SupplyOrg = 6, // 078 (MPSScheduleCompute/MPSLogicUnitImpl/BuildScheduleLogicUnit.cs:1080); value without evidence: the next free number
        }

        /// <summary>
        /// Backflush mode system parameter.
        /// </summary>
        public enum Enu_SysParaBackFlushMode
        {
            /// <summary>
            /// Zero means not set.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 后台倒冲方式
            /// </summary>
            BackstageBackFlush = 1,
            /// <summary>
            /// 交互的倒冲方式
            /// </summary>
            InteraBackFlush = 2
        }

        /// <summary>
        /// Control intensity, increasing from 1 (none) to 3 (strict). A comparison such as &gt;=
        /// KdAlert relies on this order.
        /// </summary>
        public enum Enu_SysParaCtrlIntensity
        {
            /// <summary>
            /// Zero means not set, which is distinct from KdNoControl (1).
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 不控制
            /// </summary>
            KdNoControl = 1,
            /// <summary>
            /// 告警提示
            /// </summary>
            KdAlert = 2,
            /// <summary>
            /// 严格控制
            /// </summary>
            KdStrict = 3
            
        }

        /// <summary>
        /// Control item system parameter.
        /// </summary>
        public enum Enu_SysParaCtrlItem
        {
            /// <summary>
            /// Zero means not set.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 非倒冲物料
            /// </summary>
            KdNoBackFlush = 1,
            /// <summary>
            /// 关键物料
            /// </summary>
            KdKeyMtrl = 2
        }

        /// <summary>
        /// Deduction formula system parameter.
        /// </summary>
        public enum Enu_SysParaDecuctionFormula
        {
            /// <summary>
            /// Zero means not set.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 按标准用量
            /// </summary>
            OnStdQty = 1,
            /// <summary>
            /// 按实际用量
            /// </summary>
            OnRealQty = 2
        }

        /// <summary>
        /// Deduction time system parameter.
        /// </summary>
        public enum Enu_SysParaDecuctionTime
        {
            /// <summary>
            /// Zero means not set.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 按入库倒冲
            /// </summary>
            KdSubtractByStock = 1,
            /// <summary>
            /// 按报工倒冲
            /// </summary>
            KdSubtractByReport = 2,
            OutStock = KdSubtractByStock, // deducted when stock goes out
            WIPRESETTIME = 3 // no evidence for its value: the next free number.
        }

        /// <summary>
        /// Loss formula system parameter.
        /// </summary>
        public enum Enu_SysParaLossFormula
        {
            /// <summary>
            /// Zero means not set.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 按增加
            /// </summary>
            KdIncreaseLoss = 1,
            /// <summary>
            /// 按减少
            /// </summary>
            KdSubtractLoss = 2,
            LExtent = 3, // 057 (PlanOrderEdit.PlBomChanges.cs:337); value without evidence: the next free number
            ONE = 4, // 057 (PlBatchEditPlugIn.FieldChanges.cs:354); value without evidence: the next free number
            COMMON = 5, // 078 (IxbeNo.MFG.PLN.App.Core.PlanOrder.SplitService.cs:484); value without evidence: the next free number
            Formula_1 = 6, // 078 (MasterPlanApproval/MasterPlanApprovalAction/MPAUpdateDataAction.cs:191); value without evidence: the next free number
            Loss_FormulaOne = 7, // 078 (PlanBillListQuery/BomSynsUpdatePLBomAction/AbstractUpdatePLBomAction.cs:338); value without evidence: the next free number
            OLDSCRAPRATE = 8, // 078 (MergeService.cs:605); value without evidence: the next free number
        }

        /// <summary>
        /// 变量区中变量行的类型
        /// </summary>
        public enum Enu_VariableType
        {
            /// <summary>
            /// 初始化
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 变量
            /// </summary>
            Variable = 1,
            /// <summary>
            /// 值
            /// </summary>
            Value = 2,
            /// <summary>
            /// 标签
            /// </summary>
            SylLable = 3
        }

        /// <summary>
        /// 写会续订的拆分枚举
        /// </summary>
        public enum Enu_WriteDownType
        {
            /// <summary>
            /// Zero means no split type.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 销售预留
            /// </summary>
            CurReserved = 1,
            /// <summary>
            /// 非预留
            /// </summary>
            NoReserved = 2,
            /// <summary>
            /// 抢料预留
            /// </summary>
            GrabOther = 3,
            AddWriteDown = 4, // 078 (AppBusinessService/WriteDownHelper/TransferOutWriteDownHelper.cs:91); value without evidence: the next free number
            DirectProductLinkage = 5, // 078 (AppBusinessService/ROWriteDownBusinessService.cs:412); value without evidence: the next free number
            Driver = 6, // 078 (AppBusinessService/WriteDownHelper/SaleOutStockWriteDownHelper.cs:132); value without evidence: the next free number
            HeadToEnd = 7, // 078 (AppBusinessService/WriteDownHelper/SCMInStockWriteDownHelper.cs:164); value without evidence: the next free number
            Normal = 8, // 078 (AppBusinessService/ROWriteDownBusinessService.cs:397); value without evidence: the next free number
            Reserve = 9, // 078 (AppBusinessService/ROWriteDownBusinessService.cs:434); value without evidence: the next free number
            WriteDownRO = 10, // 078 (AppBusinessService/WriteDownHelper/InStockWriteDownHelper.cs:138); value without evidence: the next free number
        }

        /// <summary>
        /// 核销政策类型
        /// </summary>
        public enum Enu_WriteOffPolicy
        {
            /// <summary>
            /// Zero means no policy. The "first" variants 3 and 4 repeat 1 and 2 with an added
            /// sales priority.
            /// </summary>
            KdNone = 0,
            /// <summary>
            /// 按时间顺序
            /// </summary>
            KdFoward = 1,
            /// <summary>
            /// 按时间倒序
            /// </summary>
            KdBackward = 2,
            /// <summary>
            /// 按时间顺序，销售优先
            /// </summary>
            KdForwardFirst = 3,
            /// <summary>
            /// 按时间倒序，销售优先
            /// </summary>
            KdBackWardFirst = 4
        }


        /// <summary>
        /// 需求计划计算公共常量类
        /// </summary>
        public static class REMCommonCalcConst
        {
            /// <summary>
            /// 计算Id
            /// </summary>
            public const string ComputeId = "ComputeId";
            /// <summary>
            /// 业务方式Id
            /// </summary>           
            public const string BusinessModeId = "BusinessModeId";
            /// <summary>
            /// 系统日期
            /// </summary>
            public const string SysDateTime = "SysDateTime";
            /// <summary>
            /// 运行参数
            /// </summary>
            public const string RunParamObj = "RunParamObj";
            /// <summary>
            /// 选择单据
            /// </summary>
            public const string SelBillsObj = "SelBillsObj";
            /// <summary>
            /// 计算所用组织ID
            /// </summary>
            public const string PrdOrgId = "PRDORGID";
            /// <summary>
            /// 有计划产线集合
            /// </summary>
            public const string LstProductLineIds = "PRODUCTLINEIDS";
            /// <summary>
            /// 产线类型集合
            /// </summary>
            public const string LstProductLineInfos = "PRODUCTLINEINFOS";
            /// <summary>
            /// 产线班次集合
            /// </summary>
            public const string DicProductLineWorkCalcs = "PRODUCTLINEWORKCALCINFOS";
            /// <summary>
            /// 日计划日期
            /// </summary>
            public const string PlanMakeDate = "PLANMAKEDATE";
            /// <summary>
            /// 需求单相关数据
            /// </summary>
            public const string DemandBills = "DEMANDBILLS";
            /// <summary>
            /// 复制原分录ID
            /// </summary>
            public const string CopyOriEntriesId = "COPYORIENTRIESID";
        }

        /// <summary>
        /// 产供销日计划计算公共常量类
        /// </summary>
        public static class REMDayPlanCalcConst
        {
            /// <summary>
            /// 可计划班次信息
            /// </summary>
            public const string LstShiftInfos = "SHIFTINFOS";
            /// <summary>
            /// 运行结果
            /// </summary>
            public const string RunResultCollection = "RUNRESULTCOLLCTION";
            /// <summary>
            /// 维度ID对应句柄
            /// </summary>
            public const string dicMappingHandles = "MAPPINGHANDLES";
            /// <summary>
            /// 产供销日计划模板数据
            /// </summary>
            public const string DayPlanMetadata = "DAYPLANMETADATA";
            /// <summary>
            /// 产供销日计划FormID
            /// </summary>
            public const string DayPlanFormId = "DAYPLANFORMID";
            /// <summary>
            /// 产供销日计划分录Key
            /// </summary>
            public const string DayPlanEntryKey = "DAYPLANENTRYKEY";
            /// <summary>
            /// 组织信息
            /// </summary>
            public const string PrdOrgId = "PRDORGID";
            /// <summary>
            ///  已排程计划日期及时段
            /// </summary>
            public const string dicPlanDateRanges = "ORDEREDPLANDATES";
            /// <summary>
            /// 计划开始日期-标识
            /// </summary>
            public const string PlanStDateIdt = "PlanDateIdentity";
            /// <summary>
            /// 需覆盖的计划时长,结束日期为PlanStartDate + PlanDays - 1
            /// </summary>
            public const string PlanDays = "PlanDays";
            /// <summary>
            /// 日计划排程的时间间隔（最小时间单位）
            /// </summary>
            public const int ScheduleInterval = 0;
            /// <summary>
            /// 计划开始日期
            /// </summary>
            public const string PlanStartDate = "PlanStartDate";
            /// <summary>
            /// 物料管控属性列表
            /// </summary>
            public const string DicMtrlProps = "DicMtrlProps";
            /// <summary>
            /// 物料父级提前期缓存
            /// </summary>
            public const string DicParentBuffer = "DicParentBuffer";
            /// <summary>
            /// 委外车间对应的产线列表
            /// </summary>
            public const string DicSubLines = "DicSubLines";
            /// <summary>
            /// 物料处理产线级次
            /// </summary>
            public const string DicProductLineLevel = "DicProductLineLevel";
            /// <summary>
            /// 主产品的计划单entryIds
            /// </summary>
            public const string LstMainPlIds = "LstMainPlIds";
            /// <summary>
            /// 附产品的计划单entryIds
            /// </summary>
            public const string LstSubPlIds = "LstSubPlIds";
            /// <summary>
            /// 同需求日期的主附产品名称
            /// </summary>
            public const string LstSameDatePlName = "LstSameDatePlName";
            /// <summary>
            /// 早于需求日期的计划单名称
            /// </summary>
            public const string LstEarlyDatePlName = "LstEarlyDatePlName";
            /// <summary>
            /// 关键件行对应的产线
            /// </summary>
            public const string DicPartsLine = "DicPartsLine";
        }

        /// <summary>
        /// 齐套性计划计划公共常量类
        /// </summary>
        public static class REMFeedMtrlPlanCalcConst
        {
            /// <summary>
            /// 所选参数产线信息
            ///    产线ID，产线类型信息（有产线班次）
            /// </summary>
            public const string DicProductLines = "PRODUCTLINES";
            /// <summary>
            /// 产线上料区:键值格式：产线id_上料区id
            /// </summary>
            public const string DicPrdLineLocs = "PRDLINELOCS";
            /// <summary>
            /// 上料区信息
            /// </summary>
            public const string DicLocs = "LOCS";
            /// <summary>
            /// 产线投料倒冲时机
            /// </summary>
            public const string DicPrdLineFlushTimings = "PRDLINEFLUSHTIMINGS";
            /// <summary>
            /// 产线信息
            /// </summary>
            public const string DicPrdLineFeedMtrlTimes = "PRDLINEFEEDMTRLTIMES";
            /// <summary>
            /// 产线上料区物料信息
            /// </summary>
            public const string DicPrdLineLocMtrlParas = "PRDLINELOCMTRLPARAS";
            /// <summary>
            /// 产线上料区可投料物料ID
            /// </summary>
            public const string LstAryPrdLineLocMtrlIds = "PRDLINELOCMTRLIDS";
            /// <summary>
            /// 是否包括产线间物料共享
            /// </summary>
            public const string IsMtrlShare = "ISMTRLSHARE";
            /// <summary>
            /// 产线日负荷
            /// </summary>
            public const string DicPrdLineDayCpacitys = "PRDLINEDAYCPACITYS";
            /// <summary>
            /// 最大最小偏移时间
            /// </summary>
            public const string DicMinMaxTotalOffSetTime = "MINMAXTOTALOFFSETTIME";
            /// <summary>
            /// 能力节拍计算的偏移时间
            /// </summary>
            public const string DicMaxPrdLineBeatsTime = "MAXPRDLINEBEATSTIME";
            /// <summary>
            /// 产能节拍信息
            /// </summary>
            public const string DicPrdLineBeatsTime = "PRDLINEBEATSTIME";
            /// <summary>
            /// 产线批量粒度
            /// </summary>
            public const string DicPrdLineBeatsLot = "PRDLINEBEATSLOT";
            /// <summary>
            /// 产线物料用量定额BOM
            /// </summary>
            public const string DicPrdLineRelateBoms = "PRDLINERELATEBOMS";
            /// <summary>
            /// 用量定额单位换算系数
            /// </summary>
            public const string DicUnitConvertRates = "UNITCONVERTRATES";
            /// <summary>
            /// 记录用于计算补料量的需求分录和报工分录信息
            /// </summary>
            public const string LstCalcDetailGroupIds = "CALCDETAILGROUPIDS";
            /// <summary>
            /// 补料计划默认类型ID
            /// </summary>
            public const string FeedPlanDefBillTypeId = "FEEDPLANDEFBILLTYPEID";
            /// <summary>
            /// 补料计划强制生成条数
            /// </summary>
            public const string FeedPlanGenCount = "FEEDPLANGENCOUNT";

        }
        /// <summary>
        /// 产线计费公共常量类
        /// </summary>
        public static class REMProductLineChargeConst
        {
            /// <summary>
            /// 入参产线ID集合
            /// </summary>
            public const string InProductLineIdList = "InProductLineIdList";
            /// <summary>
            /// 入参完工汇报单信息（单据内码、状态、是否已计费、是否计划单补料汇报单、计费结算日期、产线、需入产线、外协加工费、批量入库单价）
            /// </summary>
            public const string InCompletionReportObj = "InCompletionReportObj";
            /// <summary>
            /// 满足计费条件的完工汇报单
            /// </summary>
            public const string CompletionReports = "CompletionReports";
            /// <summary>
            /// 不同来源完工汇报单保的留字段汇总信息
            /// </summary>
            public const string BufferDic = "BufferDic";
            /// <summary>
            /// 未找到BOM的物料信息
            /// </summary>
            public const string FailedRpt = "FailedRpt";
            /// <summary>
            /// 自定义计费
            /// </summary>
            public const string SubMaterialDic = "SubMaterialDic";
            /// <summary>
            /// 物料单位换算率
            /// </summary>
            public const string UnitConvertDic = "UnitConvertDic";
            /// <summary>
            /// 完工汇报计算后去向
            /// </summary>
            public const string RptDestDic = "RptDestDic";
            /// <summary>
            /// 完工汇报对应的补料计划
            /// </summary>
            public const string Rpt2MFPlans = "Rpt2MFPlans";
        }
        /// <summary>
        /// Inspect status codes stored as strings. "3" is not used. As strings, "20" sorts before
        /// "4", so order by these codes as text and as numbers differs.
        /// </summary>
        public static class SFSInspectStatus
        {                                
            /// <summary>
            /// Value "0".
            /// </summary>
            public const string kdTobeInspect = "0"; // '待检验
            // 豁免检验
            public const string kdExemptionInspect = "1";
            /// <summary>
            /// Value "2".
            /// </summary>
            public const string kdInspected = "2"; // '已检验
            /// <summary>
            /// Value "4".
            /// </summary>
            public const string kdTobeFirstInspect = "4"; // '待首检
            /// <summary>
            /// Value "5".
            /// </summary>
            public const string kdFirstInspecting = "5"; // '首检中
            /// <summary>
            /// Value "6".
            /// </summary>
            public const string kdFirstInspected = "6"; // '已首检
            /// <summary>
            /// Value "20" is set apart from the 0–6 run.
            /// </summary>
            public const string kdNothing = "20"; // '无
        }
        /// <summary>
        /// Message execution type codes, stored as upper-case letters.
        /// </summary>
        public static class SFSMsgExecuteType
        {
            /// <summary>
            /// Value "A".
            /// </summary>
            public const string KdManual = "A"; // '手工执行
            /// <summary>
            /// Value "B".
            /// </summary>
            public const string kdAuto = "B"; // '自动执行
            /// <summary>
            /// Value "C".
            /// </summary>
            public const string kdSingleton = "C"; // '单点执行
        }
            /// <summary>
        /// Close status code written into SQL by its name (079 GetIndMaterialDataPolicy.cs:201, "fclosestatus='A'"): A = not closed.
        /// </summary>
        public enum Enu_ClosedStatus
        {
            A = 0,
            B = 1
        }

        /// <summary>
        /// Cancel status code written into SQL by its name (079 GetIndMaterialDataPolicy.cs:201, "fcancelstatus='A'"): A = not cancelled.
        /// </summary>
        public enum Enu_ClientStatus
        {
            A = 0,
            B = 1
        }

        /// <summary>
        /// Demand source of an MRP calculation, compared as its number with PlanSchemaDataView.DSOption FormType
        /// (079 GetIndMaterialDataPolicy.cs:61); no value for it in the tree: chosen without evidence.
        /// </summary>
        public enum Enu_MrpCalcDemSource
        {
            MPS_MPSSplit = 1
        }
    }
}
