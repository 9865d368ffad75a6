/*
 * Carries the outcome of analyzing data permission rules for a query: SQL filter text and its
 * parameters, per-organization rules, list-level detail rules, and flags telling the consumer
 * which parts apply. The constructor creates empty Detail and SQLFilterParams lists and clears
 * three flags, while DatabaseFilters, OrgDataRules and BaseDataRuleFilterObject start as null, so
 * readers must check them before use.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Permission.Objects
{
    [Serializable]
    public class DataRuleFilterObject
    {
        public DataRuleFilterObject()
        {
            // Detail has a private setter, so this list is the only one it ever holds; callers add
            // to it rather than replace it.
            this.Detail = new List<DataRuleFilterDetail>();
            this.SQLFilterParams = new List<SqlParam>();
            IsEnabledDetialDRForList = false;
            IsEmptyDataRuleFilter = false;
            IsEnabledDetialBaseDataRule = false;
        }

        /// <summary>
        /// 动态过滤的SQL表达式
        /// </summary>
        public string DynamicFilterExpression
        {
            get; set;
        }

        /// <summary>
        /// 各数据库过滤语句
        /// </summary>
        public string FilterString { get; set; }

        /// <summary>
        /// Nested filter objects of the same type; null until a caller assigns a list.
        /// </summary>
        public List<DataRuleFilterObject> DatabaseFilters { get; set; }

        /// <summary>
        /// 是否启用列表过程权限及数据状态权限
        /// </summary>
        public bool IsEnabledDetialDRForList { get; set; }

        /// <summary>
        /// 列表过程权限明细数据规则，在IsEnabledDetialDRForList为true时该值有效
        /// 该值主要用于作为查询模型取数据的的策略过滤条件
        /// </summary>
        public List<DataRuleFilterDetail> Detail
        {
            get; private set;
        }

        public string DataRuleArgsFilter
        {
            get; set;
        }

        /// <summary>
        /// A HashSet, so entries equal under OrgIdDataRule.Equals (same org id and same rule id)
        /// are stored once.
        /// </summary>
        public HashSet<OrgIdDataRule> OrgDataRules { get; set; }

        /// <summary>
        /// 参与动态过滤的参数化条件
        /// </summary>
        public List<SqlParam> SQLFilterParams
        { get; set; }

        /// <summary>
        ///  数据权限规则基类是否规则为空的Filter
        /// </summary>
        public BaseDataRuleFilterObject BaseDataRuleFilterObject { get; set; }

        /// <summary>
        /// 数据权限规则是否已组织为空的Filter
        /// </summary>
        public bool IsEmptyDataRuleFilter { get; set; }

        public bool IsUseOrgFilter { get; set; }

        /// <summary>
        /// 权限基类的明细权限（用于非内部组织权限的列表过滤）
        /// </summary>
        public bool IsEnabledDetialBaseDataRule { get; set; }
    }
}
