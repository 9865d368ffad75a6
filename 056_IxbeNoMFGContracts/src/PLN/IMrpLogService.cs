using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Serialization;
using PLN_MrpModel = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.PLN
{
    /// <summary>
    /// 计划日志服务接口
    /// </summary>
    public interface IMrpLogService
    {
        /// <summary>
        /// 服务初始化
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void Initialize(OperateOption option);

        /// <summary>
        /// 根据计划上下文给日志赋值
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void SetLogInfoByMRPContext(OperateOption option);

        /// <summary>
        /// 写入计划日志
        /// </summary>
        /// <param name="message">记录的日志信息</param>
        /// <param name="logClass">计划日志类型</param>
        /// <param name="logDetailClass">计划日志事件类型</param>
        /// <param name="isSuperLink">是否是超级链接</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void WriteLog(string message,
            PLN_MrpModel.Enu_MrpLogClass logClass = PLN_MrpModel.Enu_MrpLogClass.MRP_Normal,
            PLN_MrpModel.Enu_MrpLogDetailClass logDetailClass = PLN_MrpModel.Enu_MrpLogDetailClass.DebugLog, bool isSuperLink = false);

        /// <summary>
        /// 写入计划日志
        /// </summary>
        /// <param name="message">记录的日志信息</param>
        /// <param name="logDateTime">日期与时间</param>
        /// <param name="logClass">计划日志类型</param>
        /// <param name="logDetailClass">计划日志事件类型</param>
        /// <param name="isSuperLink">是否是超级链接</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void WriteLog(string message, DateTime logDateTime,
            PLN_MrpModel.Enu_MrpLogClass logClass = PLN_MrpModel.Enu_MrpLogClass.MRP_Normal,
            PLN_MrpModel.Enu_MrpLogDetailClass logDetailClass = PLN_MrpModel.Enu_MrpLogDetailClass.DebugLog,
            bool isSuperLink = false
            );

        /// <summary>
        /// 更新计划日志
        /// </summary>
        /// <param name="message">记录的日志信息</param>
        /// <param name="logClass">计划日志类型</param>
        /// <param name="logDetailClass">计划日志事件类型</param>
        /// <param name="isSuperLink">是否是超级链接</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void UpdateLog(string message,
            PLN_MrpModel.Enu_MrpLogClass logClass = PLN_MrpModel.Enu_MrpLogClass.MRP_Normal,
            PLN_MrpModel.Enu_MrpLogDetailClass logDetailClass = PLN_MrpModel.Enu_MrpLogDetailClass.DebugLog, bool isSuperLink = false);

        /// <summary>
        /// 计划日志更新状态
        /// </summary>
        /// <param name="logStatus">日志状态</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void UpdateLogStatus(PLN_MrpModel.Enu_MrpCalcBillStatus logStatus = PLN_MrpModel.Enu_MrpCalcBillStatus.D);

        /// <summary>
        /// 写入计划日志
        /// </summary>
        /// <param name="logData">指定写入的日志信息</param>
        /// <param name="binder">序列化器</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void WriteLog(DynamicObject logData, DcxmlBinder binder);

        /// <summary>
        /// 写入计划日志
        /// </summary>
        /// <param name="logObj">要写入日志的对象</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void WriteLog(Object logObj);

        /// <summary>
        /// 将日志记录立即入库
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void Flush();

        /// <summary>
        /// 获取自动下达单据信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="computeNo">规划批次</param>
        /// <param name="logDetailClass">日志明细</param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        List<long> GetAutoReleaseTargetBillInfo(Context ctx, string computeNo, PLN_MrpModel.Enu_MrpLogDetailClass logDetailClass);

        /// <summary>
        /// 用来清理正在计划的冲突【调度计划的时候出现异常，单据已被锁定】
        /// 把所有正在执行的批次，状态都修改成已结束（失败）
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void ClearMrpCalcConflict(Context ctx);

        /// <summary>
        /// 清除监控表提及的数据
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        /// <param name="option">操作选项</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        IOperationResult ClearOutCtrlData(Context ctx, OperateOption option);
        
        /// <summary>
        /// 获取最新的计划日志ID
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        long GetLastestMrpLogId(Context ctx);
    }
}
