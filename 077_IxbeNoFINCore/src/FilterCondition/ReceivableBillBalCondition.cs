/*
 * Carries the filter settings for a report query: an organisation list, date bounds, a
 * contact-unit range, a currency, a sum flag and grouping, sorting and advanced filter text. The
 * constructor gives every member a default except CostmFilter, CostmFilterBal and
 * CostmFilterBalNoTime, which start null. Nothing here validates the values.
 */
using System;
using System.Collections.Generic;
using IxbeNo.FIN.Core.Parameters;

namespace IxbeNo.FIN.Core.FilterCondition
{
    public class ReceivableBillBalCondition
    {
        public ReceivableBillBalCondition()
        {
            // Both date pairs get the same 1900-01-01 to 9999-12-30 defaults, so a range nobody
            // sets is very wide rather than empty; callers that know the real limits overwrite
            // them.
            this.MinStartDate = new DateTime(1900, 1, 1);
            this.MaxEndDate = new DateTime(9999, 12, 30);
            // Starts as an empty list rather than null, so callers can add or iterate without a
            // null check.
            this.SettleOrgList = new List<long>();
            this.AffiliationID = 0;
            this.StartDate = new DateTime(1900, 1, 1);
            this.EndDate = new DateTime(9999, 12, 30);
            this.InShowSum = false;
            // Text members start as string.Empty, so callers can call string methods such as Trim
            // on them directly, and emptiness checks see them as unset.
            this.ContactUnitType = string.Empty;
            this.AdvanceFilterString = string.Empty;
            this.GroupbyFields = string.Empty;
            this.OrderbyFields = string.Empty;
            // Each contact bound and the currency get their own new NumberNameId, so they can be
            // read without a null check and no two properties share one object.
            this.StartContactObj = new NumberNameId();
            this.EndContactObj = new NumberNameId();
            this.Currency = new NumberNameId();
            this.IsShowPledge = false;
            this.IsShowTrust = false;
        }

        /// <summary>
        /// 查询机构集合
        /// </summary>
        public List<long> SettleOrgList { get; set; }

        /// <summary>
        /// 关联关系Id
        /// </summary>
        public long AffiliationID { get; set; }

        /// <summary>
        /// 起始日期
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// 系统启用时间
        /// </summary>
        public DateTime MinStartDate { get; set; }

        /// <summary>
        /// 系统当前时间
        /// </summary>
        public DateTime MaxEndDate { get; set; }

        /// <summary>
        /// 合计行
        /// </summary>
        public bool InShowSum { get; set; }

        /// <summary>
        /// 往来单位类型
        /// </summary>
        public string ContactUnitType { get; set; }

        /// <summary>
        /// 起始往来单位
        /// </summary>
        public NumberNameId StartContactObj { get; set; }

        /// <summary>
        /// 终止往来单位
        /// </summary>
        public NumberNameId EndContactObj { get; set; }

        /// <summary>
        /// Currency filter; like the contact bounds, it defaults to a new NumberNameId rather than
        /// null.
        /// </summary>
        public NumberNameId Currency { get; set; }


        /// <summary>
        /// 往来过滤输出条件
        /// </summary>
        public string CostmFilter { get; set; }

        /// <summary>
        /// 应收往来过滤输出条件（截止日期前）
        /// </summary>
        public string CostmFilterBal { get; set; }

        /// <summary>
        /// 往来过滤输出条件(无时间)主要用于明细查询
        /// </summary>
        public string CostmFilterBalNoTime { get; set; }

        /// <summary>
        /// 高级过滤
        /// </summary>
        public string AdvanceFilterString { get; set; }

        /// <summary>
        /// 分组字段
        /// </summary>
        public string GroupbyFields{get;set;}

        /// <summary>
        /// 排序字段
        /// </summary>
        public string OrderbyFields { get; set; }

        /// <summary>
        /// 显示保证金
        /// </summary>
        public bool IsShowPledge { get; set; }

        /// <summary>
        /// 显示托收承兑
        /// </summary>
        public bool IsShowTrust { get; set; }
    }
}
