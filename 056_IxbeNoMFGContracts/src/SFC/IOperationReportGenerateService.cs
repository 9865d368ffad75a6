/*
 * Declares one remote service operation. It takes the context, an array of data entities and a
 * parameter string, and returns an operation result. Failures come back as ServiceFault.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.SFC
{
    public interface IOperationReportGenerateService
    {
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult GenerateOperationReport(Context ctx, DynamicObject[] dataEntitys, string parameters);
    }
}
