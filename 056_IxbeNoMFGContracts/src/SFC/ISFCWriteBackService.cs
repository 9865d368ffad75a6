using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.MFG.SFS.Common.Core.ReturnValue;
using System.ServiceModel;
using IxbeNo.MFG.Contracts;
using Kingdee.BOS.Rpc;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// 领域服务边界反写
    /// </summary>
    public interface ISFCWriteBackService
    {
        /// <summary>
        /// 反写操作
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="SourceObjs">业务对象集合</param>
        /// <param name="operation">操作名称，定义在FormOperations.cs中(如果是审核反审核 operation参数必传否则本接口会不执行数据流)</param> 
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult DoWriteBack(Context ctx, DynamicObject[] SourceObjs, FormOperationEnum operation, OperateOption option);
    }
}
