using System;
using System.ServiceModel;
using Kingdee.BOS;
using IxbeNo.MFG.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;


namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// 排产日志服务接口
    /// </summary>
    public interface ISchedulingLogService
    {
        /// <summary>
        /// 添加排产日志单(以动态数据包添加)
        /// </summary>
        /// <param name="ctx">上下文对象</param>
        /// <param name="param">动态数据包，其中必须包含(排产方案 ，组织)属性，其他属性非必须</param>
        /// <returns>返回日志单内码</returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        long AddSchedulingLogObject(Context ctx, DynamicObject param);

        /// <summary>
        /// 向排产日志添加一行
        /// </summary>
        /// <param name="ctx">上下文对象</param>
        /// <param name="fid">日志内码</param>
        /// <param name="billNo">生产任务单编码</param>
        /// <param name="seqNo">生产任务单行号</param>
        /// <param name="operNo">工序号</param>
        /// <param name="msg">日志描述的一行</param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void AddSchedulingLogLine(Context ctx, long fid, string billNo, string seqNo, Int32 operNo, string msg);

        /// <summary>
        /// 更新排产日志单状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fid"></param>
        /// <param name="status"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void UpdateSchedulingLogStatus(Context ctx, long fid, string status);
    }
}
