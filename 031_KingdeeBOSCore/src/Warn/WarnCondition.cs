/*
 * Data rule for warning conditions. It overrides the base table name and primary-key name as
 * settable properties, and the constructor points them at T_BAS_WarnCondition and FID.
 */
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Warn
{

    [Serializable]
    public class WarnCondition : DataRule
    {
        public WarnCondition()
        {
            // The DefaultValue attributes below only describe a default value and do not assign
            // it. This assignment is what gives a new instance its table and key names.
            DataRuleTable = "T_BAS_WarnCondition";
            PrimaryKey = "FID";
        }

        #region 子类可以重写的属性
        /// <summary>
        /// 规则表名
        /// </summary>
        [SimpleProperty, System.ComponentModel.DefaultValue("T_BAS_WarnCondition")]
        public override string DataRuleTable
        {
            get;
            set;
        }


        /// <summary>
        /// 主键字段名
        /// </summary>
        [SimpleProperty, System.ComponentModel.DefaultValue("FID")]
        public override string PrimaryKey
        {
            get;
            set;
        }
        #endregion

    }
}
