using Kingdee.BOS.Core.DynamicForm;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Rpc;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.Contracts
{
    /// <summary>
    /// 日历服务接口定义
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
	[Description("日历服务接口定义")]
    public interface ICalendarService
    {
        /// <summary>
        /// 通过组织获取日历
        /// </summary>
        /// <param name="ctx">当前上下文环境</param>
        /// <param name="orgId">组织ID</param> 
        /// <returns>组织的工作日历ID</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        long GetCalendarByOrg(Context ctx, long orgId);
        /// <summary>
        /// 通过工作日历模板获取日历
        /// </summary>
        /// <param name="ctx">当前上下文环境</param>
        /// <param name="templateId">日历模板ID</param> 
        /// <returns>模板持有的日历ID</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        long GetCalendarByTemplate(Context ctx, long templateId);
        /// <summary>
        /// 计算某日开始办理时间的工时
        /// </summary>
        /// <param name="ctx">ctx 当前上下文环境</param>
        /// <param name="calendarId">calendarId 工作日历ID</param> 
        /// <param name="dateTime">dateTime 时间点 </param>
        /// <returns>该日期的可办理工时</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        double GetCostWorkHours(Context ctx, long calendarId, DateTime dateTime);

        /// <summary>
        /// 计算任务办理产生的工时范围值
        /// </summary>
        /// <param name="ctx">ctx 当前上下文环境</param>  
        /// <param name="assignId">任务ID</param>
        /// <param name="startDate">任务开始日期</param>
        /// <param name="endDate">任务结束日期</param>
        /// <param name="calendarId">工作日历</param>
        /// <returns>该任务办理需要的工时</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        double GetCostAssignHours(Context ctx, string assignId, DateTime startDate, DateTime endDate, out long calendarId);

        /// <summary>
        /// 计算流程办理产生的工时范围值
        /// </summary>
        /// <param name="ctx">ctx 当前上下文环境</param> 
        /// <param name="processTemplateId">流程模板ID</param>
        /// <param name="startDate">流程开始日期</param>
        /// <param name="endDate">流程结束日期</param>
        /// <returns>返回流程任务的总工时数</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        double GetCostProcessHours(Context ctx, long processTemplateId, DateTime startDate, DateTime endDate);




        #region 工作日历 预测/办理 模式切换

        /// <summary>
        /// 预测工时 实现日历相关的查询基础接口
        /// </summary>
        /// <param name="ctx">当前上下文环境</param>
        /// <param name="calendarId">calendarId 工作日历ID</param>
        /// <param name="dateTime">dateTime 日期</param>
        /// <returns>那天可用的预测工时数 时间被转换成小时数</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        double GetPredictWorkHours(Context ctx, long calendarId, DateTime dateTime);

        /// <summary>
        /// 工作日历是否是工作流专用类型
        /// </summary>
        /// <param name="ctx">当前上下文环境</param>
        /// <param name="calendarTemplateId">工作日历模板Id</param>
        /// <returns>是否是工作流日历</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsWorkflowTemplate(Context ctx, long calendarTemplateId);

        /// <summary>
        /// 将日历模板应用到某个时间段
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="calendarTemplateId">模板Id</param>
        /// <param name="startDate">开始时间</param>
        /// <param name="endDate">结束时间</param>
        /// <returns>操作结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult ApplyTemplateCreate(Context ctx, long calendarTemplateId, DateTime startDate, DateTime endDate);
        /// <summary>
        /// 将工作日历模板延伸到某个时间段
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="calendarTemplateId">模板Id</param>
        /// <param name="calendarIdList">工作日历id集合</param>
        /// <param name="endDate">结束时间</param>
        /// <returns>操作结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult ApplyTemplateExtend(Context ctx, long calendarTemplateId, List<long> calendarIdList, DateTime endDate);
        /// <summary>
        /// 修改工作日历
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="calendarTemplateId">模板Id</param>
        /// <param name="calendarIdList">工作日历id集合</param>
        /// <returns>操作结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult ApplyTemplateUpdate(Context ctx, long calendarTemplateId, List<long> calendarIdList);
        #endregion





    }
}
