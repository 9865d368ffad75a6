using System;
using System.Xml.Serialization;
using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json;
namespace Kingdee.BOS.Condition
{
    /// <summary>
    /// 条件行
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class CustomizeConditionRow : Workflow.Model.WfCustomizeCondition
    {
        /// <summary>
        /// 条件类型
        /// </summary>
        [SimpleProperty]
        public string ConditionType { get; set; }
        /// <summary>
        /// 条件类
        /// </summary>
        [SimpleProperty]
        public string ConditionClass { get; set; }

        /// <summary>
        /// 条件
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        [SimpleProperty]
        public bool ConditionResult { get; set; }
    }
}
