/*
 * Pairs a summary Field with a flag for whether to format it; formatting stays on unless a caller
 * turns it off.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Workflow.Models.Mobile
{
    /// <summary>
    /// 摘要字段配置
    /// </summary>
    internal class SummaryFieldConfigModel
    {
        public SummaryFieldConfigModel()
        {
            this.EnableFormat = true;
        }

        public Field FieldItem { get; set; }

        public bool EnableFormat { get; set; }
    }
}
