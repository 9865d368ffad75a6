using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.PLN
{
    /// <summary>
    /// 模拟计划单服务接口
    /// </summary>
    public interface ISimuMrpBillService
    {
        /// <summary>
        /// 获取仅仅模拟计划接受方案Id
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns>模拟计划的受计划参数方案Id集合</returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<long> GetSimuMrpSchemaId(Context ctx);

        /// <summary>
        /// 按模拟计划的受计划参数方案生成计划参数方案
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstSimBill">模拟计划的受计划参数方案</param>
        /// <param name="option"></param>
        /// <returns>操作结果</returns>       
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult GenerateDemandByAcceptSim(Context ctx, List<DynamicObject> lstSimBill, OperateOption option);

        /// <summary>
        /// 清理模拟运算的临时数据、中间值数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="computerId">模拟编码</param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void CleanSimuBackupData(Context ctx, string computerId);

        /// <summary>
        /// 清理模拟运算的临时数据、中间值数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstComputerId">模拟编码列表</param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void CleanSimuBackupData(Context ctx, List<string> lstComputerId);

        /// <summary>
        /// 更新模拟计划状态
        /// </summary>
        /// <param name="ctx"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void UpdateSimuStatus(Context ctx);
    }
}
