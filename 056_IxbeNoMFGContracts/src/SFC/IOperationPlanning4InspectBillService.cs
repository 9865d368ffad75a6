using Kingdee.BOS;
using Kingdee.BOS.Rpc;
using IxbeNo.Core.MFG.SFC;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// 工序计划检验单校验接口
    /// </summary>
    public interface IOperationPlanning4InspectBillService
    {
        /// <summary>
        /// 工序计划检验单校验工序计划数量并更新工序计划
        /// </summary>
        /// <param name="inspectBillWriteBackValidate">工序计划检验单校验工序计划数量并更新工序计划入参类</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        InspectBillWriteBackValidate[] Validate(InspectBillWriteBackValidate[] inspectBillWriteBackValidate);
    }
}
