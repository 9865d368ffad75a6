using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.ARAP.FilterCondition
{
    /// <summary>
    /// 逾期欠款分析表外置过滤条件
    /// </summary>
    public class MaturedDebtExternalFilter
    {
        /// <summary>
        /// 往来单位组织id
        /// </summary>
        public String affiliationId { get; set; }

        /// <summary>
        /// 往来单位类型：供应商、客户
        /// </summary>
        public String contactUnitType { get; set; }

        /// <summary>
        /// 往来单位FROM
        /// </summary>
        public String contactUnitFrom { get; set; }

        /// <summary>
        /// 往来单位到
        /// </summary>
        public String contactUnitFromEnd { get; set; }

        /// <summary>
        /// 币别ID
        /// </summary>
        public String currency { get; set; }

        /// <summary>
        /// 查询日期
        /// </summary>
        public string queryDate { get; set; }

        /// <summary>
        /// 账龄
        /// </summary>
        public int days { get; set; }

        /// <summary>
        /// 结算组织
        /// </summary>
        public string settleOrgs { get; set; }

        /// <summary>
        /// 包含未审核单据
        /// </summary>
        public bool isIncludeUnaudited { get; set; }

        /// <summary>
        /// 包含未到期单据
        /// </summary>
        public bool isIncludeUndue { get; set; }

        /// <summary>
        /// 包含付款评估单
        /// </summary>
        public bool isIncludePayEvaluate { get; set; }

        /// <summary>
        /// 仅显示付款评估单
        /// </summary>
        public bool isOnlyShowPayEvaluate { get; set; }

        /// <summary>
        /// 只显示本位币
        /// </summary>
        public bool isShowStandardCoin { get; set; }

        /// <summary>
        /// 过滤sql
        /// </summary>
        public string filterString { get; set; }

        /// <summary>
        /// 排序sql
        /// </summary>
        public string sortString { get; set; }

        /// <summary>
        /// 关联表过滤，供客户自定义使用
        /// </summary>
        public JoinTableFilter joinTableFilter { get; set; }
    }

    /// <summary>
    /// 关联表查询过滤
    /// </summary>
    public class JoinTableFilter
    {
        public string tableName { get; set; }

        public string tableFieldName { get; set; }

        public string sourceFieldName { get; set; }

        /// <summary>
        /// Parameters for the custom join; the table and field names are plain strings and are not
        /// validated here.
        /// </summary>
        public List<Kingdee.BOS.SqlParam> SqlParams { get; set; }

    }
}
