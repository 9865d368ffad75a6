/*
 * Pairs a field key with the summary category applied to it.
 */
using Kingdee.BOS.Core.MessageCenter.Variable;

namespace Kingdee.BOS.MessageCenter.Model.Summary
{
    public class SummaryField
    {
        public string FieldKey { get; set; }

        public SummaryCategory SummaryCategory { get; set; }
    }
}
