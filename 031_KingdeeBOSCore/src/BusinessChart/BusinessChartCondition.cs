/*
 * A DataRule variant stored in T_BAS_BusinessChartCondition keyed by FID instead of the base table
 * and key, with one extra setting for SQL isolation by organization.
 */
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.BusinessChart
{
    [Serializable]
    public class BusinessChartCondition : DataRule
    {
        /// <summary>
        /// The base constructor has already assigned its own defaults through these same overrides,
        /// so this replaces them with this table and key.
        /// </summary>
        public BusinessChartCondition()
        {
            DataRuleTable = "T_BAS_BusinessChartCondition";
            PrimaryKey = "FID";
        }

        [SimpleProperty]
        [DefaultValue("T_BAS_BusinessChartCondition")]
        public override string DataRuleTable
        {
            get;
            set;
        }

        [SimpleProperty]
        [DefaultValue("FID")]
        public override string PrimaryKey
        {
            get;
            set;
        }


        [SimpleProperty]
        #region SQL权限树过滤
        /// <summary>
        /// 内置条件SQL隔离组织列表设置
        /// </summary>
        public string SqlIsolationOrgListSetting { get; set; }
        #endregion

    }
}
