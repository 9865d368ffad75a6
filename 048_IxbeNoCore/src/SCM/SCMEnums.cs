using System.ComponentModel;

namespace IxbeNo.Core.SCM
{
    /// <summary>
    /// Container for the enumerations used by mobile purchasing and scheduled reminders.
    /// </summary>
    public class SCMEnums
    {
        /// <summary>
        /// Unit shown with a dashboard figure; None means no unit is shown.
        /// </summary>
        public enum MobPurBoardUnit
        {
            None,

            Pcs,

            Lot,

            Yuan
        }

        /// <summary>
        /// 安全库存对应的移动端菜单形态枚举值
        /// </summary>
        public enum MobPurBoardEnum
        {
            /// <summary>
            /// 默认值
            /// </summary>
            [Description("默认值")]
            None = 0,

            /// <summary>
            /// 已收货订单
            /// </summary>
            [Description("已收货订单")]
            PdtRecieve = 68,

            /// <summary>
            /// 逾期订单
            /// </summary>
            [Description("逾期订单")]
            OverDueOrder = 69,

            /// <summary>
            /// 待审核订单
            /// </summary>
            [Description("待审核订单")]
            UnAuditOrder = 70,

            /// <summary>
            /// 收料待入库
            /// </summary>
            [Description("收料待入库")]
            InOrder = 71,

            /// <summary>
            /// 本期应付款
            /// </summary>
            [Description("本期应付")]
            CurrentPayable = 72,

            /// <summary>
            /// 逾期应付款
            /// </summary>
            [Description("逾期应付")]
            OverduePayable = 73,

            /// <summary>
            /// 退料
            /// </summary>
            [Description("退料")]
            PdtRefund = 74,

            /// <summary>
            /// 检验退料
            /// </summary>
            [Description("检验退料")]
            CheckUnkown = 75,

            /// <summary>
            /// 价格失效
            /// </summary>
            [Description("价格失效")]
            PriceInvalid = 76
        }

        /// <summary>
        /// 预警看板对应的移动端菜单形态枚举
        /// </summary>
        public enum MobPurWarnBoardEnum
        {
            /// <summary>
            /// Numeric values are fixed codes, so existing members must not be renumbered.
            /// </summary>
            [Description("默认值")]
            None = 0,

            /// <summary>
            /// 待处理采购申请
            /// </summary>
            [Description("待处理采购申请")]
            RemainReq = 65,

            /// <summary>
            /// 待审核
            /// </summary>
            [Description("待审核供应商")]
            UnAuditSupplier = 66,

            /// <summary>
            /// 采购入库总金额
            /// </summary>
            [Description("采购入库总金额")]
            InstockAllAmount = 67
        }

        /// <summary>
        /// 来源表单主键枚举
        /// </summary>
        public enum MobScpSrcFormId
        {
            /// <summary>
            /// 招标公告
            /// </summary>
            SCP_BusinessBulletin,

            /// <summary>
            /// 寻源前台订单（中标单）
            /// </summary>
            SCP_PurchaseOrder,

            /// <summary>
            /// 报价单
            /// </summary>
            SCP_QuoteBill,

            /// <summary>
            /// 询价单
            /// </summary>
            SCP_InquiryBill,

            /// <summary>
            /// 收货单
            /// </summary>
            SCP_ReceiveBill,

            /// <summary>
            /// 采购入库单
            /// </summary>
            SCP_InStock,

            /// <summary>
            /// 采购申请单-年度
            /// </summary>
            SCP_MRAPP,

            /// <summary>
            /// 采购申请单-月度
            /// </summary>
            SCP_MRB
        }

        /// <summary>
        /// 移动端上报类型枚举
        /// </summary>
        public enum MobScpReport
        {
            /// <summary>
            /// 退货上报
            /// </summary>
            ReturnGoods,
        }

        /// <summary>
        /// 供应商寻源强提醒方案执行状态枚举
        /// </summary>
        public enum ScheduleStatus
        {
            /// <summary>
            /// Order follows execution: not started, in progress, finished.
            /// </summary>
            Wait,
            Running,
            Done
        }

        /// <summary>
        /// 供应商寻源强提醒方案执行结果枚举
        /// </summary>
        public enum ScheduleSuccessStatus
        {
            /// <summary>
            /// NoRun is the default value (0).
            /// </summary>
            NoRun, Failure, Success
        }

        /// <summary>
        /// 组织业务关系-采购组织类型：委托采购（需求-采购）-受托采购（采购-需求）
        /// </summary>
        public enum MobOrgBrType
        {
            /// <summary>
            /// 104 is a fixed code; keep the value.
            /// </summary>
            [Description("默认值")]
            None = 0,

            /// <summary>
            /// 委托采购（需求-采购）-受托采购（采购-需求）
            /// </summary>
            [Description("委托采购（需求-采购）-受托采购（采购-需求）")]
            Requir2Purchase = 104
        }

        /// <summary>
        /// 采购订单按钮-功能编码枚举
        /// </summary>
        public enum MobPurBtnEnum
        {
            /// <summary>
            /// Member names match form ids, so renaming a member changes which form it refers to.
            /// </summary>
            PUR_Requisition,//采购申请
            SVM_InquiryBill,//询价单
            SVM_QuoteBill,//报价单  
            PUR_PurchaseOrder,//采购订单
            AP_Payable,//应付单
            PUR_ReceiveBill,//收料通知单
            BD_Supplier,//供应商    
            STK_InStock,//采购入库单
            PUR_SourceFinding//采购寻源单
        }
        /// <summary>
        /// 迁移服务中预计到货期显示字段对象
        /// </summary>
        public enum MobDateEnum
        {
            /// <summary>
            /// -1 means no period has been chosen; Day is the zero value, so default(MobDateEnum)
            /// is Day, not None.
            /// </summary>
            [Description("未设置")]
            None = -1,
            [Description("天")]
            Day = 0,
            [Description("周")]
            Week = 1,
            [Description("月")]
            Month = 2,
            [Description("年")]
            Year = 3,
            [Description("半年")]
            HalfYear = 4,
            [Description("最近7天")]
            Near7Days = 5,
            [Description("最近30天")]
            Near30Days = 6
        }

        /// <summary>
        /// Outcome of lot picking; None is the default, and the No* members name the precondition
        /// that was not met.
        /// </summary>
        public enum LotPickResultEnum
        {
            None,
            NoMaterial,
            NoSortRule,
            NoInvent,
            PickNormal,
            PickOdd,
            // Names 058 BillLotPicker uses, pointed at the members of the same meaning.
            NoPick = None,
            NoRule = NoSortRule,
            NoInv = NoInvent,
            Picked = PickNormal,
            Shortage = PickOdd
        }

    }
}
