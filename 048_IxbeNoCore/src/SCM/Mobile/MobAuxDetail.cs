using System;
using Kingdee.BOS;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Orm.DataEntity;
using Object = System.Object;

namespace IxbeNo.Core.SCM.Mobile
{
    
    /// <summary>
    /// Describes one auxiliary property for the mobile UI. SqlParams are the parameters that go
    /// with the F7Filter text, so the two should be set together.
    /// </summary>
    [Serializable]
    public class MobAuxDetail
    {
        /// <summary>
        /// 辅助属性标识
        /// </summary>
        public string AuxKey { get; set; }

        /// <summary>
        /// 辅助属性名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 是否启用价值
        /// </summary>
        public bool IsEnableValue { get; set; }

        /// <summary>
        /// 默认值
        /// </summary>
        public string DefaultValue { get; set; }

        /// <summary>
        /// 是否启用组合
        /// </summary>
        public bool IsEnableCombination { get; set; }

        /// <summary>
        /// F7过滤条件
        /// </summary>
        public string F7Filter { get; set; }

        /// <summary>
        /// 字段数据来源类型（文本项必须和自由项两种）
        /// </summary>
        public BOSEnums.Enu_FlexValueType ValueType { get; set; }

        /// <summary>
        /// 预置数据来源
        /// </summary>
        public string ValueSource { get; set; }

        /// <summary>
        /// F7查询参数
        /// </summary>
        public SqlParam[] SqlParams { get; set; }

    }
}
