/*
 * Declares a WCF contract for generating reports from AutoCreateReportParameter schemes, for one
 * scheme or a list. It also has a lookup of profit-center ids by report id and a scheme update
 * that takes only the context. Every operation lists ServiceFault as its fault contract.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.SyveDor.BusinessClass;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Rpc;


namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 自动化方案服务契约定义
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface IKDSAutoCreateReportService
    {
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult CreateReport(Context ctx, GARTEDORContext gartedorContext, AutoCreateReportParameter schemeParam, bool isManul);

        /// <summary>
        /// This overload is published as CreateReportList because WCF cannot publish two operations
        /// named CreateReport.
        /// </summary>
        [OperationContract(Name = "CreateReportList")]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult CreateReport(Context ctx, GARTEDORContext gartedorContext, IList<AutoCreateReportParameter> lstSchemeParam, bool isManul);

        /// <summary>
        /// Takes the same scheme list but no isManul flag, and returns a string instead of an
        /// IOperationResult.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string CreateReportWithProgress(Context ctx, GARTEDORContext gartedorContext, IList<AutoCreateReportParameter> lstSchemeParam);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<int> GetProfitCenterIdByRptId(Context ctx, string RptId);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdateAutoCreateRptScheme(Context ctx);

    }
}
