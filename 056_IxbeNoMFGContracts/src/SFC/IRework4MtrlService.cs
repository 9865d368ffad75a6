/*
 * Declares one service operation that takes the caller's Context and a list of material bill
 * objects, returns an IOperationResult and reports failures as a ServiceFault.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
using System.ServiceModel;
using IxbeNo.MFG.Contracts;
using Kingdee.BOS.Rpc;

namespace IxbeNo.MFG.Contracts.SFC
{
    public interface IRework4MtrlService
    {
        /// <summary>
        /// 更新上报内部工序返工待检投入物料（反写）
        /// </summary>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult UpdateRptInputMaterial(Context ctx, List<DynamicObject> mtrlBillLst);
    }
}
