/*
 * Names a summary field and the name of the target field that its summary goes to.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using System;

namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// 字段汇总事件参数
    /// </summary>
    public class ModelDataSummaryEventArgs : EventArgs
    {
        /// <summary>
        /// 汇总字段
        /// </summary>
        public Field SummaryField { get; private set; }

        /// <summary>
        /// 目标字段名
        /// </summary>
        public string TargetFieldName { get; private set; }

        /// <summary>
        /// The parameters share their names with the properties, so the this prefix is what makes
        /// these lines set the properties.
        /// </summary>
        public ModelDataSummaryEventArgs(Field SummaryField, string TargetFieldName)
        {
            this.SummaryField = SummaryField;
            this.TargetFieldName = TargetFieldName;
        }
    }
}
