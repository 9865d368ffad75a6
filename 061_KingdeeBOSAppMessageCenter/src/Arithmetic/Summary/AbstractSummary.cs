/*
 * Base for the summary tools. Each tool keeps the SummaryField it was built for, accepts values
 * one at a time through SummaryValue, and exposes the running result as Value and ValueString.
 */
using Kingdee.BOS.MessageCenter.Model.Summary;

namespace Kingdee.BOS.App.MessageCenter.Arithmetic.Summary
{
    public abstract class AbstractSummary: ISummary, ISummaryResult
    {
        public abstract object Value { get; }

        public abstract string ValueString { get; }

        public abstract void SummaryValue(object val);

        public SummaryField SummaryField
        {
            get;
            private set;
        }

        public AbstractSummary(SummaryField filed)
        {
            this.SummaryField = filed;
        }

        /// <summary>
        /// Defaults to Value; subclasses may override it.
        /// </summary>
        public virtual object GetValue()
        {
            return this.Value;
        }
    }
}
