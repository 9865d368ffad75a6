/*
 * A list of summary tools that also remembers the row collection they were computed from.
 */
using Kingdee.BOS.MessageCenter.Model;
using System.Collections.Generic;

namespace Kingdee.BOS.App.MessageCenter.Arithmetic.Summary
{
    public class SummaryResultCollection : List<ISummary>
    {
        public DataKeyValueCollection DataKeyValueCollection { get; private set; }

        /// <summary>
        /// The rows are set once here and cannot be replaced afterwards.
        /// </summary>
        public SummaryResultCollection(DataKeyValueCollection dataKeyValueCollection)
        {
            this.DataKeyValueCollection = dataKeyValueCollection;
        }
    }
}
