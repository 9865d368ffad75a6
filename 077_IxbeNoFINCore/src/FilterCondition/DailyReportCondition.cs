using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Permission.Objects;

namespace IxbeNo.FIN.Core.FilterCondition
{
    /// <summary>
    /// 经营日报查询过滤条件
    /// </summary>
    public class DailyReportCondition
    {
        /// <summary>
        /// 日期至
        /// </summary>
        public DateTime EndDate { get; set; }
        /// <summary>
        /// 组织
        /// </summary>
        public List<long> OrgIds { get; set; }
        /// <summary>
        /// 日期从
        /// </summary>
        public DateTime StartDate { get; set; }
        /// <summary>
        /// 内部账户
        /// </summary>
        public List<long> InnerAcctIds { get; set; }
        /// <summary>
        /// 银行账户
        /// </summary>
        public List<long> BankAcctIds { get; set; }
        /// <summary>
        /// 现金账户
        /// </summary>
        public List<long> CashAcctIds { get; set; }
        /// <summary>
        /// 结算方式
        /// </summary>
        public List<long> SettleType { get; set; }
        /// <summary>
        /// 币别Id
        /// </summary>
        public List<long> CurrencyIds { get; set; }
        /// <summary>
        /// 未审核
        /// </summary>
        public bool IsNotAudit { get; set; }
        /// <summary>
        /// 报表币显示本位币
        /// </summary>
        public bool IsShowStdCurrency { get; set; }
        /// <summary>
        /// 是否显示合计
        /// </summary>
        public bool IsShowSum { get; set; }
        /// <summary>
        /// 是否展示账户原币的合计
        /// </summary>
        public bool IsShowMyCurrencySum { get; set; }
        /// <summary>
        /// 现金银行管理参数业务模块（现金类和银行类）
        /// </summary>
        public CashBankBusinessType CashBankBizType { get; set; }
        /// <summary>
        /// 含未生成凭证的业务单据
        /// </summary>
        public bool IsShowAccrual { get; set; }

        /// <summary>
        /// 是否显示付款组织
        /// </summary>
        public bool IsShowPayOrg { get; set; }

        /// <summary>
        /// 是否优化
        /// </summary>
        public bool IsGroupCash { get; set; }

        /// <summary>
        /// 付款内部账户
        /// </summary>
        public List<long> PayInnerAcctIds { get; set; }

        /// <summary>
        /// 销售 部门 采购 部门 业务员 客户
        /// </summary>
        public List<BaseDataTempTable> lstDataTempTable { get; set; }
        /// <summary>
        /// 排序方式
        /// </summary>
        public DetailReportSortType SortType { get; set; }
    }
    /// <summary>
    /// 明细账查询过滤条件
    /// </summary>
    public class DetailReportCondition : DailyReportCondition
    {
        /// <summary>
        /// 显示日合计
        /// </summary>
        public bool IsShowSumDay { get; set; }
        /// <summary>
        /// 显示月合计
        /// </summary>
        public bool IsShowSumMonth { get; set; }
        /// <summary>
        /// 显示年合计
        /// </summary>
        public bool IsShowSumYear { get; set; }
        /// <summary>
        /// 相同单据合并结果
        /// </summary>
        public bool IsGroupByBillNo { get; set; }
        /// <summary>
        /// 账簿
        /// </summary>
        public List<long> AcctBookIds { get; set; }
        /// <summary>
        /// 显示未生产凭证源单据
        /// </summary>
        public bool IsShowNotGenVch { get; set; }
        /// <summary>
        /// 包含银行账户
        /// </summary>
        public List<long> BankAcctMasterIds { get; set; }
        /// <summary>
        /// 包含内部账户
        /// </summary>
        public List<long> InnerAcctMasterIds { get; set; }
        /// <summary>
        /// 包含付款内部账户
        /// </summary>
        public List<long> PayInnerAcctMasterIds { get; set; }
        /// <summary>
        /// 区分是否是流水账报表
        /// </summary>
        public bool IsJournalRpt { get; set; }
        /// <summary>
        /// 过滤条件
        /// </summary>
        public string conditonfilter { get; set; }
    }
}
