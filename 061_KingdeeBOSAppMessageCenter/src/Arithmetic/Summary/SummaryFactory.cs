/*
 * Maps a SummaryField's category to the matching summary tool.
 */
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.MessageCenter.Model.Summary;
using System;
using System.Linq;

namespace Kingdee.BOS.App.MessageCenter.Arithmetic.Summary
{
    public class SummaryFactory
    {
        /// <summary>
        /// Checks Count, Sum, Max, Min and Avg in turn, and any other category returns null. The
        /// field object is handed to the new tool, which keeps it as its SummaryField.
        /// </summary>
        public static ISummary Create(SummaryField summaryField)
        {
            ISummary result = null;

            if (summaryField.SummaryCategory == SummaryCategory.Count)
            {
                result = new CountSummary(summaryField);
            }
            else if (summaryField.SummaryCategory == SummaryCategory.Sum)
            {
                result = new SumSummary(summaryField);
            }
            else if (summaryField.SummaryCategory == SummaryCategory.Max)
            {
                result = new MaxSummary(summaryField);
            }
            else if (summaryField.SummaryCategory == SummaryCategory.Min)
            {
                result = new MinSummary(summaryField);
            }
            else if (summaryField.SummaryCategory == SummaryCategory.Avg)
            {
                result = new AvgSummary(summaryField);
            }

            return result;
        }
    }
}
