using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts
{
    [ServiceContract]
    [RpcServiceError]
    public interface IRptExportService
    {
        /// <summary>
        /// Excel export to server files; suffix defaults to "xls" when the caller gives none.
        /// Returns one entry per produced file.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<string> ExportToExcelFile(Context ctx, string[] rptIds, string suffix = "xls");

        /// <summary>
        /// 导出到服务器FML文件
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rptIds"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<string> ExportToFmlFile(Context ctx, string[] rptIds);

        /// <summary>
        /// 导出到服务器血缘关系文件
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rptIds"></param>
        /// <param name="exportType">导出格式类型。0：Excel,  1：Fml,  2：Xml</param>
        /// <param name="suffix">导出Excel用</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<string> ExportRpt(Context ctx, string[] rptIds, GARTEDOREnums.RptExportType exportType, string suffix = "xls");

        /// <summary>
        /// 导入报表元数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstFileInfo"></param>
        /// <param name="filterRptTypes"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult InputRpt(Context ctx, List<System.Tuple<string, string>> lstFileInfo, GARTEDOREnums.enuReportType[] filterRptTypes);
    }
}
