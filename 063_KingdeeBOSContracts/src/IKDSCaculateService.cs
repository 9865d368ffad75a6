using System;
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.SyveDor.BusinessClass;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Rpc;
using System.Data;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 报表计算服务契约
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface IKDSCaculateService
    {
        /// <summary>
        /// First of three BatchCalculateAll overloads. This one takes and returns EDalvaVia lists.
        /// gartedorContext carries the run-environment parameters that are simulated when a report is
        /// tested.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<EDalvaVia> BatchCalculateAll(Context ctx, GARTEDORContext gartedorContext, List<EDalvaVia> listReport);

        /// <summary>
        /// Overload for a single sheet data model. The calculated model is returned, so callers
        /// should use the returned object rather than the argument they passed in.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        KDDefaultSheetDataModel BatchCalculateAll(Context ctx, GARTEDORContext gartedorContext, KDDefaultSheetDataModel dataModel);

        /// <summary>
        /// List form of the sheet data model overload. It returns one list of models, so callers
        /// should read results from that returned list rather than from the list they sent.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<KDDefaultSheetDataModel> BatchCalculateAll(Context ctx, GARTEDORContext gartedorContext, List<KDDefaultSheetDataModel> listDataModel);

        /// <summary>
        /// 重算
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext">快报测试时模拟运行环境上下文参数</param>
        /// <param name="report"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        EDalvaVia RecalculateReport(Context ctx, GARTEDORContext gartedorContext, EDalvaVia report);

        /// <summary>
        /// 重算报表明细
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="report">报表</param>
        /// <param name="dtItemData"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        EDalvaVia RecalculateReportItem(Context ctx, GARTEDORContext gartedorContext, EDalvaVia report, DataTable dtItemData);

        /// <summary>
        /// 添加重算计算任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="report">报表</param>
        /// <returns>任务ID集合</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, string> AddRecalculateReportComputeTask(Context ctx, GARTEDORContext gartedorContext, EDalvaVia report);

        /// <summary>
        /// 重算单个sheet
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext">快报测试时模拟运行环境上下文参数</param>
        /// <param name="report">报表</param>
        /// <param name="sheetIndex"></param>
        /// <returns>返回需重算的sheet</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        EKDSheet RecalculateSheet(Context ctx, GARTEDORContext gartedorContext, EDalvaVia report, int sheetIndex);

        /// <summary>
        /// 重算sheet明细
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="report"></param>
        /// <param name="dtItemData"></param>
        /// <param name="sheetIndex"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        EKDSheet RecalculateSheetItem(Context ctx, GARTEDORContext gartedorContext, EDalvaVia report, DataTable dtItemData, int sheetIndex);

        /// <summary>
        /// 添加重算计算任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="report"></param>
        /// <param name="sheetIndex"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string AddRecalculateSheetComputeTask(Context ctx, GARTEDORContext gartedorContext, EDalvaVia report, int sheetIndex);

        /// <summary>
        /// 获取重算sheet
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="sComputeTaskIds"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, EKDSheet> GetRecalculateSheetByComputeIds(Context ctx, GARTEDORContext gartedorContext, List<string> sComputeTaskIds);

        #region Excel表

        /// <summary>
        /// Excel报表计算函数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="excelRptId"></param>
        /// <param name="strFuncName"></param>
        /// <param name="strArgs"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String CalculateFunction4Excel(Context ctx, String excelRptId, String strFuncName, String[] strArgs);

        /// <summary>
        /// 是否有账套权限
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="acctBookId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool HasAcctBookPermission(Context ctx, Int64 acctBookId);

        #endregion Excel表
        #region Spread报表

        /// <summary>
        /// 刷新报表公式（Spread页签）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="reportProperty"></param>
        /// <param name="rptJsonData"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, Dictionary<string, object>> RecalculateSpreadReport(Context ctx, GARTEDORContext gartedorContext, ReportProperty reportProperty, Kingdee.BOS.JSON.JSONObject rptJsonData);

        /// <summary>
        /// 刷新报表公式（Spread页签）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="edalvaVia"></param>
        /// <param name="rptJsonData"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, Dictionary<string, object>> RecalculateSpreadReport(Context ctx, GARTEDORContext gartedorContext, EDalvaVia edalvaVia, Kingdee.BOS.JSON.JSONObject rptJsonData);

        /// <summary>
        /// 刷新Sheet公式（Spread页签）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="reportProperty"></param>
        /// <param name="rptJsonData"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, Dictionary<string, object>> RecalculateSpreadSheet(Context ctx, GARTEDORContext gartedorContext, ReportProperty reportProperty, Kingdee.BOS.JSON.JSONObject rptJsonData);

        /// <summary>
        /// 刷新公式（Spread页签）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="reportProperty"></param>
        /// <param name="lstFormula"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, Dictionary<string, object>> RecalculateFormula(Context ctx, GARTEDORContext gartedorContext, ReportProperty reportProperty, List<string> lstFormula);

        #endregion Spread报表
    }
}
