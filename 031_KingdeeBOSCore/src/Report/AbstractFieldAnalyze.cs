namespace Kingdee.BOS.Core.Report
{
    using Kingdee.BOS.Core.Metadata.FieldElement;

    /// <summary>
    /// Base of the report field analysers. One analyser serves every field of its kind, so each
    /// Analyze call starts by clearing the SQL pieces left from the previous field; the caller
    /// then appends the non-empty pieces to its query.
    /// </summary>
    public abstract class AbstractFieldAnalyze : IFieldAnalyze
    {
        protected AbstractFieldAnalyze(Context ctx, ReportProperty reportProperty)
        {
            this.Context = ctx;
            this.ReportProperty = reportProperty;
        }

        public Context Context { get; set; }

        public ReportProperty ReportProperty { get; set; }

        public string BasePropertyFields { get; set; }

        public string GroupColumns { get; set; }

        public string LeftBasePropertyFieldTables { get; set; }

        public string LeftBaseDataFieldTables { get; set; }

        public string LeftBaseDataFieldLTables { get; set; }

        public string BaseDataFieldNames { get; set; }

        public virtual void Analyze(Field filterField, Field realField, int i)
        {
            this.BasePropertyFields = string.Empty;
            this.GroupColumns = string.Empty;
            this.LeftBasePropertyFieldTables = string.Empty;
            this.LeftBaseDataFieldTables = string.Empty;
            this.LeftBaseDataFieldLTables = string.Empty;
            this.BaseDataFieldNames = string.Empty;
        }
    }
}
