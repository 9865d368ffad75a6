using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.Core.ForCNEnum;

namespace IxbeNo.FIN.Core.FilterCondition
{
    /// <summary>
    /// 银行对账单对账条件
    /// </summary>
    public class FinalReconCondition
    {
        /// <summary>
        /// All dictionaries and the org list start empty, so callers can add without null checks.
        /// BankAccounts and CashAccounts are not created here and stay null until set.
        /// </summary>
        public FinalReconCondition()
        {
            // Each dictionary maps an id to a display name, except BankAcctMasterIdToBank, which
            // maps a bank account master id to a bank id.
            BookAccts = new Dictionary<long, string>();
            Banks = new Dictionary<long, string>();
            BankAcctMasterIdToBank = new Dictionary<long, long>();
            Currencys = new Dictionary<long, string>();
            BankAccts = new Dictionary<long, string>();
            CashAccts = new Dictionary<long, string>();
            // An empty OrgIds list means no organization has been chosen yet.
            OrgIds = new List<long>();
            BankAcctMasterIds = new Dictionary<long, string>();
            // The master-id dictionaries are filled separately from BankAccts and CashAccts and
            // are keyed by master id.
            CashAcctMasterIds = new Dictionary<long, string>();
        }

        /// <summary>
        /// 全部
        /// </summary>
        public bool IsAll { get; set; }

        /// <summary>
        /// 包含凭证
        /// </summary>
        public bool IsIncludeVoucher { get; set; }

        /// <summary>
        /// 高级查询
        /// </summary>
        public string AdvanceFilterString { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public string OrderbyFields { get; set; }

        /// <summary>
        /// 资金类别
        /// </summary>
        public PublicEnums.FundType FundType { get; set; }

        /// <summary>
        /// 日期至
        /// </summary>
        public DateTime LastDate { get; set; }

        /// <summary>
        /// 日期从
        /// </summary>
        public DateTime FirstDate { get; set; }

        /// <summary>
        /// 查询起始年
        /// </summary>
        public int StartYear { get; set; }

        /// <summary>
        /// 查询截至年
        /// </summary>
        public int EndYear { get; set; }

        /// <summary>
        /// 起始期间
        /// </summary>
        public int StartPeriod { get; set; }

        /// <summary>
        /// 结束期间
        /// </summary>
        public int EndPeriod { get; set; }

        /// <summary>
        /// 账簿
        /// </summary>
        public Dictionary<long, string> BookAccts { get; set; }

        /// <summary>
        /// 银行账户字典id：名称
        /// </summary>
        public Dictionary<long, string> Banks { get; set; }

        /// <summary>
        /// 银行账户相关银行对应（主表ID，银行账户ID）
        /// </summary>
        public Dictionary<long, long> BankAcctMasterIdToBank { get; set; }

        /// <summary>
        /// 银行账户
        /// </summary>
        public Dictionary<long, string> BankAccts { get; set; }

        /// <summary>
        /// 现金账户
        /// </summary>
        public Dictionary<long, string> CashAccts { get; set; }

        /// <summary>
        /// 币别
        /// </summary>
        public Dictionary<long, string> Currencys { get; set; }

        /// <summary>
        /// 组织
        /// </summary>
        public List<long> OrgIds { get; set; }

        /// <summary>
        /// 银行账户
        /// </summary>
        public DynamicObjectCollection BankAccounts { get; set; }

        /// <summary>
        /// 现金账户
        /// </summary>
        public DynamicObjectCollection CashAccounts { get; set; }

        /// <summary>
        /// 银行账户（现金）是否按账户分组功能
        /// </summary>
        public bool IsGroup{get;set;}

        /// <summary>
        /// 对照现金参数表的所有对账账户
        /// </summary>
        public bool IsAllCash { get; set;}

        /// <summary>
        /// 现金账户
        /// </summary>
        public Dictionary<long, string> CashAcctMasterIds { get; set; }

        /// <summary>
        /// 银行账户
        /// </summary>
        public Dictionary<long, string> BankAcctMasterIds { get; set; }

        /// <summary>
        /// 计入期初调整凭证余额
        /// </summary>
        public bool IsInAdjustVoucher { get; set; }

        /// <summary>
        /// 查询存在账目数据的银行账户
        /// </summary>
        public bool IsQueryByDate { get; set; }
        /// <summary>
        /// 余额为0不取数
        /// </summary>
        public bool IsZeroUnShow { get; set; }
    }
}
