namespace Kingdee.BOS.Core.Report
{
    using Kingdee.BOS.Core.DynamicForm;

    /// <summary>
    /// The MReport model service interface.
    /// </summary>
    public interface IMoveReportModelService : IDynamicFormModelService
    {
        /// <summary>
        /// drop export temp table
        /// </summary>
        void DropExportTempTable();
    }
}
