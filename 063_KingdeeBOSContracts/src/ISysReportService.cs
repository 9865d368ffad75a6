/*
 * Declares the report data service. Most calls take a ReportServiceParameter or
 * MoveReportServiceParameter, while GetData and GetDataTableName take context, metadata and filter
 * directly.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using System.Data;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts
{
    [ServiceContract]
    public interface ISysReportService
    {
        /// <summary>
        /// isAfterQueryCloseReport defaults to true when the caller leaves it out.
        /// </summary>
        DataTable GetData(Context ctx, BusinessInfo info, IRptParams filter, bool isAfterQueryCloseReport = true);
        IReportData GetReportData(ReportServiceParameter parameter);
        IPivotGridReport GetCrossReportData(ReportServiceParameter parameter);
        IMoveReport GetListAndReportData(MoveReportServiceParameter parameter);
        ITreeReport GetTreeReportData(ReportServiceParameter parameter);
        IReportData GetExportData(ReportServiceParameter parameter);
        MoveRptAllPage ExportMoveRptAllPage(MoveReportServiceParameter parameter);
        /// <summary>
        /// DropTempTable, CloseReportInstance and ClearAllTempTable take the same parameter type as
        /// the data calls above.
        /// </summary>
        void DropTempTable(ReportServiceParameter parameter);
        void CloseReportInstance(ReportServiceParameter parameter);

        string GetDataTableName(Context ctx, BusinessInfo info, IRptParams filter);

        string GetDataTableNameByParameter(ReportServiceParameter parameter);
        void ClearAllTempTable(ReportServiceParameter parameter);
    }
}
