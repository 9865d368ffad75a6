using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using IxbeNo.Core.MFG.PRD.ParamOption;

namespace IxbeNo.MFG.Contracts.PRD
{
    /// <summary>
    /// 个人代码分离-1023： 生产订单拆分接口
    /// </summary>
    public interface IMoBillSplitService
    {
        /// <summary>
        ///  为拆分出来的每行生产订单先生成一个子工单
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="queryOption">生产订单拆分可选参数</param>
        /// <param name="result">操作结果集</param>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
        void CreateBillMoAndSubOrder(Context ctx, MoSplitOption queryOption, IOperationResult result);
        /// <summary>
        /// 获取指定生产订单的计划开工时间
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="moEntryId">生产订单行Id</param>
        /// <returns>计划开工时间</returns>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetMoConveyDateByEntryId(Context ctx, List<long> moEntryId);
        /// <summary>
        /// 根据网络号id查询网络号列表
        /// </summary>
        /// <param name="ctx">执行上下文</param>
        /// <param name="netCtrlId">网络号Id</param>
        /// <returns>网络号字符串列表</returns>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
        List<string> GetMoNetworkCtrl(Context ctx, string netCtrlId);
        /// <summary>
        /// 根据MO分录获取生产订单信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="moEntryIds">生产订单行Id</param>
        /// <param name="fieldKey">指定获取的字段名，这里需要预判前台界面过来的字段对应的后端字段名</param>
        /// <returns>生产订单信息</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<DynamicObject> GetMoOrderInfo(Context ctx, List<string> moEntryIds, string fieldKey);
    }
}
