/*
 * Holds the string keys naming check items, grouped into expense allocation, cost calculation,
 * inventory accounting and pre-posting checks, plus localized advice texts for the results. Each
 * nested key class pairs one ProjectKey, which names the group, with item keys whose values spell
 * their own field names. OperSuggest stands apart from the key classes. Its static properties look
 * up a suggestion through ResManager.LoadKDString on every read, and no code here ties a
 * suggestion to a particular item key. The outer None supplies a value that matches no key.
 */
using System;
using Kingdee.BOS.Resource;

namespace IxbeNo.FIN.Core.Const
{
    /// <summary>
    /// CheckItemConst holds no instance state; it only scopes None and the nested groups, so
    /// members are reached as CheckItemConst.EA_CheckConst.ProjectKey and the like.
    /// </summary>
    public class CheckItemConst
    {
        /// <summary>
        /// None differs from every ProjectKey and item key in the groups below, so it can mark "no
        /// check item" without colliding with a real key.
        /// </summary>
        public const String None = "None";

        #region 费用分配核对项

        /// <summary>
        /// 费用分配核对项常量
        /// </summary>
        public class EA_CheckConst
        {
            /// <summary>
            /// ProjectKey names the whole group, not one item, and it is the only constant here
            /// whose value differs from its field name.
            /// </summary>
            public const String ProjectKey = "CB_ExpenseAllocate";
            /* 未设置使用成本中心的辅助生产核算部门 */
            public const String DeptNotCostCenter = "DeptNotCostCenter";

            /* 未维护费用分配标准 */
            public const String ExpAllocationStandard = "ExpAllocationStandard";

            /* 未维护费用分配标准值 */
            public const String ExpAllocationStandardValue = "ExpAllocationStandardValue";

            /* 检查辅助成本中心的分配结果是否合法 */
            public const String AidCostCenterAllocationOver = "AidCostCenterAllocationOver";

            /* 检查辅助成本中心的标准值 */
            public const String BaseCostCenterAllocationOver = "BaseCostCenterAllocationOver";

            /* 未维护投产产品的费用分配标准值 */
            public const String ProduceAllocationStandardValue = "ProduceAllocationStandardValue";

            /* 检查直接组织外传公共费用类费用项目 */
            public const String ExpenseResultIsVoucher = "ExpenseResultIsVoucher";
        }

        #endregion

        #region 成本计算核对项
        
        /// <summary>
        /// Cost-calculation check keys, the largest group; every item key's value equals its
        /// identifier, and none repeats a key from another group.
        /// </summary>
        public class CB_CheckConst
        {
            /// <summary>
            /// This group key and the expense-allocation group key both begin with CB_, so a CB_
            /// prefix alone does not tell the two groups apart.
            /// </summary>
            public const String ProjectKey = "CB_CostCalCheck";

            /// <summary>
            /// Keys with no description still carry their meaning only through the string itself,
            /// which is the field name spelled out.
            /// </summary>
            public const String CheckInitWipAdjustNoAudit = "CheckInitWipAdjustNoAudit";
            /* 本期生产发生，但未维护费用分配标准的成本中心汇总 */
            public const String ProduceAllocationStandard = "ProduceAllocationStandard";

            /* 生产入库单/简单生产入库单费用成本明细未投产  */
            public const String ExpProductNoPutIn = "ExpProductNoPutIn";

            /* 套娃产品可能会导致错误结果,Nested*/
            public const String Nested = "Nested";

            //未完工工单余额金额=0
            public const String NotClosedWorkOrderExistBalanceAsZero = "NotClosedWorkOrderExistBalanceAsZero";

            //已结案工单在本期存在余额
            public const String ClosedWorkOrderExistBalance = "ClosedWorkOrderExistBalance";
            
            //副产品分配标准值设置检查
            public const String DeputyProductAllocationStandardValue = "DeputyProductAllocationStandardValue";

            //存在非完结状态的结案工单
            public const String ExistCompletionWorkOrderNotClosed = "ExistCompletionWorkOrderNotClosed";

            //当期结案工单在本期存在余额
            public const String CurrClosedWorkOrderExistBalance = "CurrClosedWorkOrderExistBalance";

            //产品总投入费用小于0功能组织暂不支持红冲未配套完工数据
            public const String TotalPutInExpLessThanZero = "TotalPutInExpLessThanZero";

            //期末在产数量&金额小于0
            public const String EndQtyLessThanZero = "EndQtyLessThanZero";
            
            //存在费用或费用差异转入未进行分配。EG
            public const String NoExpenseAllocation = "NoExpenseAllocation";

            //存在辅助生产费用转入未进行分配。EG
            public const String AidExpenseNoAllocation = "AidExpenseNoAllocation";
            
            //存在联副产品产量为0。
            public const String MainEvenDeputyMismatching = "MainEvenDeputyMismatching";

            //生产中心直接组织检查
            public const String NoProductionCenterAllocationOver = "NoProductionCenterAllocationOver";
            
            //未维护费用项目对应的成本项目
            public const String ExpenseItemMatchCostItem = "ExpenseItemMatchCostItem";

            //该订单没有投入产量。
            public const String NoInputQty = "NoInputQty";
            
            /// <summary>
            /// Values are case-sensitive text; a comparison against "wasteramountcheck" or any
            /// other changed spelling will not match this key.
            /// </summary>
            public const String WasterAmountCheck = "WasterAmountCheck";
            //检测重复单据
            public const String RepreatBillCheck = "RepreatBillCheck";
            /// <summary>
            /// The item key strings are unique within this group and across the other groups, so
            /// one string picks out one check without naming its group.
            /// </summary>
            public const String ExpPayableNoAllocation = "ExpPayableNoAllocation";
            /* 费用未生成业务凭证*/
            public const String CompleteCostGenBizVoucher = "CompleteCostGenBizVoucher";

            /// <summary>
            /// This value differs from TotalPutInExpLessThanZero only by the CMAT prefix, which
            /// keeps the two keys distinct.
            /// </summary>
            public const String CMATTotalPutInExpLessThanZero = "CMATTotalPutInExpLessThanZero";
        }
        #endregion

        #region 存货核算核对项

        /// <summary>
        /// Inventory-accounting check keys; the pattern is the same, with one group key and item
        /// keys equal to their names.
        /// </summary>
        public class HS_CheckConst
        {
            /// <summary>
            /// Unlike the two cost groups, this group key begins with HS_ rather than CB_.
            /// </summary>
            public const String ProjectKey = "HS_OutAcctgCheck";
            /* 系统不支持核算的单据 */
            public const String NoCheckBill = "NoCheckBill";

            /* 实际成本存在异常 */
            public const String AmountAbnormal = "AmountAbnormal";

            /* 单据成本当前未核算 */
            public const String AcctgRangeAbnormal = "AcctgRangeAbnormal";

            /* 前核算范围内单据已核算包括库存成本调整单 */
            public const String CostAcctgCalErr = "CostAcctgCalErr";

            /* 前核算范围内存货实际库存数量与出入库明细不等 */
            public const String StockQTYErr = "StockQTYErr";

            /* 实际成本不等于单价*数量 */
            public const String PriceErr = "PriceErr";

            /* 没有生成凭证的成本调整单 */
            public const String AdjBillGenerateVoch = "AdjBillGenerateVoch";

            /* 单据本期不在核算范围 */
            public const String BillNoInAcctgRange = "BillNoInAcctgRange";

            /* 赠品单据金额不为0 */
            public const String PriceErrForGiveAwayBill = "PriceErrForGiveAwayBill";
            
            /* 存货核算出库序时薄显示的实际成本存在异常 */
            public const String OutStockSeqAmountAbnormal = "OutStockSeqAmountAbnormal";

            //成套套件未设置分配权重导致金额为0
            public const String SuiteWeightNoSet = "SuiteWeightNoSet";

            //实际成本<0 | 售价-实际成本<0 | 售价-实际成本>0
            public const String BillAmountOutOfRange = "BillAmountOutOfRange";
            
            //实际成本<0 | 售价-实际成本<0 | 售价-实际成本>0 || 单据的单据体中没有匹配到分配的费用核算单
            public const String ExpenseAmountOutOfRange = "ExpenseAmountOutOfRange";
            
            //负库存检测
            public const String NegativeAmountCheck = "NegativeAmountCheck";
            
            ///已核账核算范围内单据存在未核算凭证或红蓝凭证
            public const String ExistVoucherCheck = "ExistVoucherCheck";

            //存货核算单据存在期初无匹配成本（实际成本=0且单价=0且本期无入库记录检查当前核算范围内已核算的该物料对应的单据的成本存在异常）
            public const String UnitPriceOverflow = "UnitPriceOverflow";
            
            //委托代销销售出库,单价小于0
            public const String BillPriceIsMinus = "BillPriceIsMinus";
        }
        #endregion
        #region 入账前检查

        /// <summary>
        /// The smallest group, with one item key; its group key happens to be the class name
        /// itself.
        /// </summary>
        public class AfterAcctgCheckConst
        {
            /// <summary>
            /// The group key is the text AfterAcctgCheck, the same as the class name, while the
            /// single item key below is DataIntegrityCheck.
            /// </summary>
            public const String ProjectKey = "AfterAcctgCheck";

            //数据完整性检查
            public const String DataIntegrityCheck = "DataIntegrityCheck";

        }
        #endregion
        #region 业务解决建议

        /// <summary>
        /// Each property returns one advice sentence. Every getter calls ResManager.LoadKDString
        /// with Chinese text, a resource key and SubSystemType.FIN. Properties rather than static
        /// readonly fields mean the lookup runs at each read instead of once when the type loads.
        /// </summary>
        public class OperSuggest
        {
            public static String BillOper
            {
                // The one string offers three alternatives together: approve, delete, or move the
                // financial date into the next period.
                get { return ResManager.LoadKDString("请审核、或删除、或修改财务日期到下一期", "003195000020124", SubSystemType.FIN); }
            }

            public static String Estimate
            {
                // Points the user to inbound cost calculation or inbound cost estimation as the
                // way to obtain a cost.
                get { return ResManager.LoadKDString("请进行入库成本核算或入库成本暂估", "003195000020125", SubSystemType.FIN);}
            }

            public static String AddAcctgRange
            {
                // Advice for bills outside the current accounting range: widen the range settings.
                get { return ResManager.LoadKDString("请增加核算范围的设置", "003195000020126", SubSystemType.FIN);}
            }

            public static String ClearNegativeStock
            {
                // Advice for negative stock: review the inbound and outbound bills until the
                // negative balance is cleared.
                get { return ResManager.LoadKDString("请检查出入库单据，清理负库存", "003195000020127", SubSystemType.FIN);}
            }

            public static String CosntBillAdj
            {
                get { return ResManager.LoadKDString("通过成本调整单调整", "003195000020128", SubSystemType.FIN);}
            }

            public static String FirstDelVoucherAcctg
            {
                get { return ResManager.LoadKDString("请删除凭证重新核算", "003195000020129", SubSystemType.FIN);}
            }

            public static String BillAddInAcctgRange
            {
                get { return ResManager.LoadKDString("请将单据纳入核算范围", "003195000020130", SubSystemType.FIN);}
            }

            public static String AcctgBillEditCost
            {
                // Directs the user to change the cost in the accounting bill query instead of on
                // the bill.
                get { return ResManager.LoadKDString("请在核算单据查询中修改成本", "003195000020131", SubSystemType.FIN); }
            }

            public static String ExpenseAllocationStandard
            {
                get { return ResManager.LoadKDString("请在费用分配设置中设置分配标准", "003195000020132", SubSystemType.FIN);}
            }

            public static String TimePreparing
            {
                get { return ResManager.LoadKDString("请在工时归集中维护工时数据", "003195000020133", SubSystemType.FIN);}
            }

            public static String OperQtyMaintain
            {
                // Same text and key as PleaseMaintainWrok; both getters pass identical arguments,
                // so editing only one makes the two drift apart.
                get { return ResManager.LoadKDString("请在作业数量维护中维护该作业活动的作业数量", "003195000020134", SubSystemType.FIN);}
            }

            public static String ExpenseAllocationStandardValue
            {
                // Same text and key as NoProductionAllocationStandardValue; the two properties
                // pass identical arguments to the lookup.
                get { return ResManager.LoadKDString("请设置费用分配标准或维护分配标准值", "003195000020135", SubSystemType.FIN);}
            }

            public static String OnProductStandard
            {
                get { return ResManager.LoadKDString("请在在产品分配标准设置中设置分配标准", "003195000020136", SubSystemType.FIN);}
            }

            public static String AboutRatioStandard
            {
                get { return ResManager.LoadKDString("请在约当系数中维护该产品的约当系数", "003195000020137", SubSystemType.FIN);}
            }

            public static String NoStartDeleteExpenseStandard
            {
                get
                {
                    // The text covers both outcomes: with no production started, re-enter the
                    // allocation standard values; with production started, enter the input output.
                    return ResManager.LoadKDString("若检查确定无投产，请重新维护费用分配标准值；若确定有投产，请维护投入产量", "003195000020138", SubSystemType.FIN);
                }
            }

            public static String DelSubMaterialUseFatherProduct
            {
                get { return ResManager.LoadKDString("请将子项物料耗用父项产品的领料单删除", "003195000020139", SubSystemType.FIN);}
            }

            public static String CloseWorkOrder
            {
                // Passes the same text and key as CloseWorkOrderBill, so either property yields
                // the same sentence.
                get { return ResManager.LoadKDString("建议将其结案", "003195000020140", SubSystemType.FIN); }
            }

            public static String BenginProductAdj
            {
                get { return ResManager.LoadKDString("建议在期初在产品成本调整中处理", "003195000020141", SubSystemType.FIN);}
            }

            public static String CoproductValue
            {
                get { return ResManager.LoadKDString("请在副产品定额成本维护中维护", "003195000020142", SubSystemType.FIN); }
            }

            public static String CloseWorkOrderBill 
            {
                // A second name for the CloseWorkOrder text; its arguments match that property
                // exactly.
                get { return ResManager.LoadKDString("建议将其结案", "003195000020140", SubSystemType.FIN); }
            }

            public static String QtyAmountAllZeroClose
            {
                get
                {
                    // Advises closing a work order only after the ending in-process quantity and
                    // amount are both zero, to avoid leftover balances.
                    return ResManager.LoadKDString("建议将期末在产数量、金额都为零时再结案，避免异常余额", "003195000020143", SubSystemType.FIN);
                }
            }

            public static String ProductAllExpenseZero
            {
                get { return ResManager.LoadKDString("请检查该产品总投入费用中金额小于零的费用项目费用分配的合理性", "003195000020144", SubSystemType.FIN);}
            }

            public static String ProductInputYieldIsRight
            {
                get { return ResManager.LoadKDString("请检查该产品的投入产量是否准确", "003195000020145", SubSystemType.FIN); }
            }

            public static String PleaseExpenseAllocation
            {
                get { return ResManager.LoadKDString("请进行费用分配", "003195000020146", SubSystemType.FIN);}
            }

            public static String PleaseMaintainWrok 
            {
                // Duplicate of OperQtyMaintain; the name differs, but the text and key are
                // identical.
                get { return ResManager.LoadKDString("请在作业数量维护中维护该作业活动的作业数量", "003195000020134", SubSystemType.FIN); }
            }

            public static String MaintainProductGroup
            {
                get { return ResManager.LoadKDString("请维护产品组", "003195000020147", SubSystemType.FIN);}
            }

            public static String NoProductionAllocationStandardValue 
            {
                // Duplicate of ExpenseAllocationStandardValue, with the same text and key.
                get { return ResManager.LoadKDString("请设置费用分配标准或维护分配标准值", "003195000020135", SubSystemType.FIN); }
            }
            public static String PleaseCreateCostCenter
            {
                get { return ResManager.LoadKDString("请创建成本中心或检查成本中心的状态", "003195000039715", SubSystemType.FIN); }
            }

            /// <summary>
            /// Unlike its siblings, this property is an instance member, so it is read through an
            /// OperSuggest object rather than through the class name.
            /// </summary>
            public String DeleteExpenseVoucher
            {
                get { return ResManager.LoadKDString("请删除凭证", "003195000020149", SubSystemType.FIN); }
            }

            public static String PleaseUnCheckOutCrossOrg
            {
                get { return ResManager.LoadKDString("请将接收方所属核算组织反结账", "003195000020150", SubSystemType.FIN);}
            }

            /// <summary>
            /// This property shares its name with the ExpenseItemMatchCostItem key in
            /// CB_CheckConst. One is a string constant and the other a localized property in
            /// different nested classes, so the two do not clash.
            /// </summary>
            public static String ExpenseItemMatchCostItem
            {
                get { return ResManager.LoadKDString("请在成本项目匹配方案中维护", "003195000020151", SubSystemType.FIN);}
            }

            public static String ImputQty
            {
                get { return ResManager.LoadKDString("请设置投入产量", "003195000020152", SubSystemType.FIN);}
            }

            public static String WasterAmountDispose 
            {
                // The longest advice text. It lists possible causes (a zero cost ratio for scrap
                // returns, no inbound cost or opening balance, negative stock) and says the
                // warning may be ignored under zero-cost management.
                get { return ResManager.LoadKDString("可能原因为残值退料计入成本比例为0，或无入库成本或期初余额，或负库存导致。请查看存货核算明细报告分析具体原因并处理！注：若确定是零成本管理，此提示可略过！", "003195000020153", SubSystemType.FIN); }
            }

            public static String BaseWorkCostCenterExpNoAllocatedCompleted
            {
                // Gives two checks to make, a missing allocation standard or standard value, and
                // says the warning can be ignored for a cost center that has stopped production.
                get { return ResManager.LoadKDString("请检查是否有设置费用分配标准和是否有费用分配标准值！或者该成本中心已停产，若停产，此警告可忽略", "003195000020154", SubSystemType.FIN);}
            }

            public static String MaterialQuotaNoScope
            {
                // Offers two remedies: confirm the shared material is a default BOM child of this
                // period's main product, or reset its allocation standard.
                get { return ResManager.LoadKDString("请检查当前共耗物料属于本期主产品的默认BOM子项，或者重新设置共耗材料的费用分配标准", "003195000020155", SubSystemType.FIN);}
            }

            public static String AllocationExpPayable
            {
                get { return ResManager.LoadKDString("请在采购费用分配中对该费用应付单进行分配", "003195000020156", SubSystemType.FIN);}
            }

            public static String PleaseMaintainYield
            {
                get { return ResManager.LoadKDString("请在投入产量归集中维护产量数据", "003195000020157", SubSystemType.FIN);}
            }

            public static String CheckBillIsAudit
            {
                // Asks whether production inbound bills or simple production inbound bills have
                // been approved.
                get { return ResManager.LoadKDString("请检查生产入库单OR简单生产入库单是否已审核！", "003195000020158", SubSystemType.FIN); }
            }

            public static String CheckCurrPeriodIsRework
            {
                get { return ResManager.LoadKDString("请检查当期是否有返工产量数据", "003195000020159", SubSystemType.FIN);}
            }

            public static String CustomExpenseAllocationValue
            {
                // Points to custom allocation standard values, the last of the suggestions.
                get { return ResManager.LoadKDString("请在自定义分配标准值中维护标准值", "003195000020160", SubSystemType.FIN); }
            }
        }
        #endregion
    }
}
