using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using IxbeNo.Core.MFG.PLN.ParamOption;
using System;
using System.Collections.Generic;
using System.ServiceModel;


namespace IxbeNo.MFG.Contracts.PLN
{
    /// <summary>
    /// 预测销售出库冲销服务
    /// </summary>
    public interface IWriteOffService
    {
        /// <summary>
        /// 抽取销售订单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="writeOffOption">预测销售出库参数</param>  
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult GetSoScope(Context ctx, WriteOffOption writeOffOption);

        /// <summary>
        /// 抽取预测销售出库单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="writeOffOption">预测销售出库参数</param>  
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult GetFoScope(Context ctx, WriteOffOption writeOffOption);

        /// <summary>
        /// 冲销操作业务服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="writeOffOption">预测销售出库参数</param>  
        /// <param name="soData">销售订单抽取数据集合</param>
        /// <param name="foData">预测销售出库单抽取数据集合</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult DoWriteOff(Context ctx, WriteOffOption writeOffOption, List<DynamicObject> soData = null, List<DynamicObject> foData = null);

        /// <summary>
        /// 计算进度表相关数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="writeOffOption">预测销售出库参数</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult GetProgressRate(Context ctx, WriteOffOption writeOffOption);

        /// <summary>
        /// 获取冲销结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        [Obsolete("该方法已废弃，请使用另一个同名方法")]
        IOperationResult GetWriteOffResult(Context ctx);

        /// <summary>
        /// 获取冲销结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="isEnableMultiOrgWriteOff">是否特殊组织冲销</param>
        /// <param name="writeOffSchemeId">已保存的默认方案Id</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult GetWriteOffResult(Context ctx, bool isEnableMultiOrgWriteOff, long writeOffSchemeId);
    }
}
