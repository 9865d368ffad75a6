/*
 * Serializable filter entity for an inner account income and expense report. It carries
 * organisation and company IDs, lists of mapped companies, inner accounts and currencies, a date,
 * advanced filter, grouping and ordering text, base data temp tables and display flags.
 */
using Kingdee.BOS.Core.Permission.Objects;
using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.FilterCondition
{
    /// <summary>
    /// 内部账户收支统计表查询条件实体
    /// </summary>
    [Serializable]
    public class InnerActAnalysisReportCondition
    {
        /// <summary>
        /// Lists start empty and IDs at zero. AdvanceFilterString, GroupbyFields, OrderbyFields and
        /// lstDataTempTable are left null, and Date stays DateTime.MinValue.
        /// </summary>
        public InnerActAnalysisReportCondition()
        {
            this.createOrgId = 0;
            this.AffiliationID= 0;
            this.MappingOrgIds = new List<long>();
            this.InnerAcctIds = new List<long>();
            this.CurrencyIds = new List<long>();
            this.IsGroupByBillNo = false;
            this.IsNotAudit = false;
            this.IsShowStdCurrency = false;
        }
        /// <summary>
        /// 组织
        /// </summary>
        public long createOrgId { get; set; }
        /// <summary>
        /// 所属公司
        /// </summary>
        public long AffiliationID { get; set; }
        /// <summary>
        /// 对应公司
        /// </summary>
        public List<long> MappingOrgIds { get; set; }
        /// <summary>
        /// 内部账户
        /// </summary>
        public List<long> InnerAcctIds { get; set; }
        /// <summary>
        /// 币别
        /// </summary>
        public List<long> CurrencyIds { get; set; }
        /// <summary>
        /// 不包含未审核单据
        /// </summary>
        public bool IsNotAudit { get; set; }
        /// <summary>
        /// 显示记账本位币
        /// </summary>
        public bool IsShowStdCurrency { get; set; }
        /// <summary>
        /// 高级过滤语句
        /// </summary>
        public string AdvanceFilterString { get; set; }
        /// <summary>
        /// 分组字段
        /// </summary>
        public string GroupbyFields { get; set; }
        /// <summary>
        /// 排序字段
        /// </summary>
        public string OrderbyFields { get; set; }
        /// <summary>
        /// 基础资料临时表
        /// </summary>
        public List<BaseDataTempTable> lstDataTempTable { get; set; }
        public DateTime Date { get; set; }
        public bool IsGroupByBillNo { get; set; }
        
        /// <summary>
        /// The constructor does not set this flag, so it keeps the default false.
        /// </summary>
        public bool IsCluedScInnerAcct { get; set; }
    }
}
