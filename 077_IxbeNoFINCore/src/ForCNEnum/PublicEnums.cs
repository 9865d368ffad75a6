using System.ComponentModel;

namespace IxbeNo.FIN.Core.ForCNEnum
{
    /// <summary>
    /// 资金相关枚举
    /// </summary>
    public class PublicEnums
    {
        /// <summary>
        /// Organisation function codes. Stored or compared values depend on these exact numbers, so
        /// do not renumber them.
        /// </summary>
        public enum OrgfuncEnum
        {
            PayOrg = 110,
            FundOrg = 111
        }
       
        /// <summary>
        /// 报表层级类型
        /// </summary>
        public enum RowTypeEnum
        {
            /// <summary>
            /// The tens digit groups rows by aggregation basis: 1x settlement org, 2x payment org,
            /// 3x internal payer, 4x payment org by currency only, 5x global, 6x group query. The
            /// units digit marks the kind of subtotal.
            /// </summary>
            BySettleOrgCashRow = 11, //结算组织现金组汇总行
            BySettleOrgBankRow = 12, //结算组织银行存款组汇总行
            BySettleOrgCurrencySumRow = 13, //结算组织币别小计行
            ByPayOrgCashRow = 21, //付款组织现金组合汇总行
            ByPayOrgBankRow = 22, //付款组织银行存款组汇总行
            ByPayOrgSumRow = 23, //付款组织合汇总行
            ByPayOrgCurrencySumRow = 24, //付款组织币别小计行
            ByInnerPayOrgBankRow = 32, //内部实付部门银行存款汇总行
            ByInnerPayOrgSumRow = 33,//内部实付部门合汇总行
            ByInnerPayOrgCurrencySumRow = 34,//内部实付部门币别小计行
            ByPayOrgCurrencyOnlySumRow = 41, //付款组织币也小计行
            ByCurrencySumRow = 51, //全局币别小计行
            ByPayOrgRow = 61,//付款组织合计行- 按集团条件查询
        }
        /// <summary>
        /// Report source selector. The numbers start at 1, so the default value 0 matches no
        /// member.
        /// </summary>
        public enum CashOrBankReport
        {
            Cash = 1,
            Bank = 2,
            InnerAccount = 3
        }

        /// <summary>
        /// 现金银行筛选
        /// </summary>
        public enum BlendType
        {
            /// <summary>
            /// Starts at 1. An uninitialised value of 0 is none of these options.
            /// </summary>
            All = 1, // 全部
            Blend = 2, // 混合
            NoBlend = 3 // 非混合
        }

        /// <summary>
        /// 款项类型
        /// </summary>
        [Description("款项类型")]
        public enum FundType
        {
            /// <summary>
            /// The Description texts can be read through reflection for display, so changing them
            /// changes what is shown.
            /// </summary>
            [Description("现金")]
            Cash = 1,    // 现金
            /// <summary>
            /// Description shown for bank deposits.
            /// </summary>
            [Description("银行存款")]
            Bank = 2,    // 银行存款
            /// <summary>
            /// All is numbered 3, and it is a plain value, not a combination of the flags Cash and
            /// Bank.
            /// </summary>
            [Description("全部")]
            All = 3      // 所有款项类型
        }

        /// <summary>
        /// 银行账户对账单下载枚举
        /// </summary>
        public enum BankAcntStatementDownloadEnum
        {
            /// <summary>
            /// 保存
            /// </summary>
            Save=0,
          /// <summary>
          /// 审核
          /// </summary>
          Audit=4
        }
    }
}
