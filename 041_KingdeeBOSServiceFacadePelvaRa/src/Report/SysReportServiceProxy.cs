/*
 * Calls the system report service for report data, with one method per operation. Unlike most
 * other proxies here, the arguments follow the operation name directly rather than being wrapped
 * in an explicit object array. Most methods take a ReportServiceParameter or a
 * MoveReportServiceParameter and return the typed report interface from the service. DropTempTable
 * and CloseReportInstance ask for a DynamicObject but discard it, so callers learn nothing from
 * their outcome.
 */
namespace Kingdee.BOS.ServiceFacade.PelvaRa.Report
{
    using System.Data;
    using Kingdee.BOS.Core.Report;
    using Kingdee.BOS.ServiceFacade.PelvaRaFx;
    using Kingdee.BOS.Orm.DataEntity;

    public class SysReportServiceProxy : BaseServiceProxy
    {
        #region 属性

        protected override string ServiceName
        {
            get { return "Kingdee.BOS.ServiceFacade.ServicesStub.Report.SysReportService"; }
        }

        #endregion 属性

        #region 方法 

        public DataTable GetData(string tableName, int startRow, int endRow, string orderInfo = null)
        {
            // orderInfo is passed even when it is null, so the service always receives four
            // values: table, start row, end row, ordering. For example, GetData("T", 0, 99) sends
            // ("T", 0, 99, null).
            return base.ExecuteService<DataTable>("GetData",tableName,startRow,endRow,orderInfo);
        }

        public IReportData GetReportData(ReportServiceParameter parameter)
        {
            // The single parameter object is the only argument; nothing else, such as a context,
            // is added here.
            return base.ExecuteService<IReportData>("GetReportData", parameter);
        }

        public IMoveReport GetListAndReportData(MoveReportServiceParameter parameter)
        {
            return base.ExecuteService<IMoveReport>("GetListAndReportData", parameter);
        }

        public ITreeReport GetTreeReportData(ReportServiceParameter parameter)
        {
            return base.ExecuteService<ITreeReport>("GetTreeReportData", parameter);
        }

        public IReportData GetExportData(ReportServiceParameter parameter)
        {
            return base.ExecuteService<IReportData>("GetExportData", parameter);
        }

        public MoveRptAllPage ExportMoveRptAllPage(MoveReportServiceParameter parameter)
        {
            return base.ExecuteService<MoveRptAllPage>("ExportMoveRptAllPage", parameter);
        }

        public void DropTempTable(ReportServiceParameter parameter)
        {
            // The result is read as a DynamicObject and dropped; the method returns nothing.
            base.ExecuteService<DynamicObject>("DropTempTable", parameter);
        }

        public void CloseReportInstance(ReportServiceParameter parameter)
        {
            base.ExecuteService<DynamicObject>("CloseReportInstance", parameter);
        }

        public IPivotGridReport GetCrossReportData(ReportServiceParameter parameter)
        {
            return base.ExecuteService<IPivotGridReport>("GetCrossReportData", parameter);
        }

        #endregion

    }
}
