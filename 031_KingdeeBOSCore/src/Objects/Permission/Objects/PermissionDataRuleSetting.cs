/*
 * Serializable switches for permission data rules: two flags and a base-data settings object.
 */
using System;

namespace Kingdee.BOS.Core.Objects.Permission.Objects
{
    [Serializable]
    public class PermissionDataRuleSetting
    {
        /// <summary>
        /// 无参构造函数
        /// </summary>
        public PermissionDataRuleSetting()
        {
            // A bool already defaults to false, so organization-level rules start off either way.
            this.DataBaseGroupDRIsEnabled = false;
        }
        /// <summary>
        /// true:开启组织级数据规则,false:关闭
        /// </summary>
        public bool DataBaseGroupDRIsEnabled { get; set; }

        /// <summary>
        /// 基础资料统一开关
        /// </summary>
        public BaseDataApplyListSetting BaseDataApplyListSetting
        {
            // The constructor leaves this null until a caller assigns it.
            get;set;
        }
        /// <summary>
        /// 列表直接选择数据规则开关
        /// </summary>
        public bool DataRuleForSelectOrderIsEnabled { get; set; }
    }
}
