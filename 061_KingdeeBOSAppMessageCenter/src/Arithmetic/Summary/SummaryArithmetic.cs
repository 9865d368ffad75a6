/*
 * Runs a set of summaries over a row collection in one pass. SummaryFactory makes one tool per
 * SummaryField, then every row feeds each tool the value stored under that tool's field key.
 */
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.MessageCenter.Model.Summary;
using System.Collections.Generic;

namespace Kingdee.BOS.App.MessageCenter.Arithmetic.Summary
{
    public class SummaryArithmetic
    {
        public List<SummaryField> SummaryFields { get; private set; }

        public SummaryArithmetic(List<SummaryField> sumaryFields)
        {
            this.SummaryFields = sumaryFields;
        }

        public SummaryResultCollection Sumary(DataKeyValueCollection dataKeyValueCollection)
        {
            // The result keeps a reference to the input rows alongside the tools.
            SummaryResultCollection resultCollection = new SummaryResultCollection(dataKeyValueCollection);

            foreach (var summaryField in SummaryFields)
            {
                var summaryTool = SummaryFactory.Create(summaryField);
                resultCollection.Add(summaryTool);
            }

            // With no summary fields the row pass is skipped and an empty collection is returned.
            if (resultCollection.Count > 0)
            {
                foreach (DataRowKeyValue row in dataKeyValueCollection)
                {
                    foreach (ISummary summaryTool in resultCollection)
                    {
                        object val = null;
                        // A row that lacks the field key leaves that tool untouched, so the row
                        // does not count toward an average's divisor.
                        if (row.TryGetValue(summaryTool.SummaryField.FieldKey, out val))
                        {
                            summaryTool.SummaryValue(val);
                        }
                    }
                }
            }

            return resultCollection;
        }
    }
}
