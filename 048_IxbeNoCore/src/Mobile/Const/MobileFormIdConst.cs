namespace IxbeNo.Core.Mobile.Const
{
    /// <summary>
    /// 移动单据FormId的常量
    /// </summary>
    public class MobileFormIdConst
    {
        /// <summary>
        /// 销售简报
        /// </summary>
        public const string KD_Sal_MobileBusinessAnalysis = "KD_Sal_MobileBusinessAnalysis";

        /// <summary>
        /// 销售简报
        /// </summary>
        public const string Sal_NewMobileBulletin = "Sal_NewMobileBulletin";

        /// <summary>
        /// 销售订单
        /// </summary>
        public const string SAL_SALEORDER = "SAL_SaleOrder";

        /// <summary>
        /// 销售出库
        /// </summary>
        public const string SAL_OUTSTOCK = "SAL_OUTSTOCK";

        /// <summary>
        /// 收款单
        /// </summary>
        public const string AR_RECEIVABLE = "AR_receivable";

        /// <summary>
        /// 批次消息查询单据
        /// </summary>
        public const string Mob_BatchTipsV2 = "Mob_BatchTipsV2";

        /// <summary>
        /// 历史单据查看控件
        /// </summary>
        public const string Mob_K3Displayer = "Mob_K3Displayer";

        /// <summary>
        /// 单据选择模板
        /// </summary>
        public const string Mob_TemplateChose = "Mob_TemplateChose";

        /// <summary>
        /// 预算查询
        /// </summary>
        public const string Mob_BudgetQuery = "Mob_BudgetQuery";

        /// <summary>
        /// 借款查询
        /// </summary>
        public const string Mob_BorrowingQuery = "Mob_BorrowingQuery";

        /// <summary>
        /// 汇总查询
        /// </summary>
        public const string Mob_SummaryQuery = "Mob_SummaryQuery";

        /// <summary>
        /// 客户端Debug菜单决定的参数，用做内部结算单FormId
        /// </summary>
        public const string AM_InnerSettlebBill = "AM_InnerSettleBill";

        /// <summary>
        /// 客户端Debug菜单决定的参数，用做多附件FormId
        /// </summary>
        public const string AI_ExtendFieldConfig = "AI_ExtendFieldConfig";

        /// <summary>
        /// 获取本公司对账币别
        /// </summary>
        public const string BOS_ESEntityCfg = "BOS_ESEntityCfg";

        /// <summary>
        /// Debug菜单携带的参数用于完成历史参图功能
        /// </summary>
        public const string AI_MobBillDetail = "AI_MobBillDetail";

        /// <summary>
        /// 消息中心详情处理
        /// </summary>
        public const string Mob_MessageCenterDetail = "Mob_MessageCenterDetail";
        /// <summary>
        /// 应指管协同中项目下的配置单据
        /// </summary>
        public const string Mob_QUAVOVANUnitProDataSelect = "Mob_QUAVOVANUnitProDataSelect";
    }
}
