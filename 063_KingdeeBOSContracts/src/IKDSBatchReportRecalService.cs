using System;
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 报表批量重算服务契约定义
    /// </summary>
    [RpcServiceError]
    [ServiceContract]
    public interface IKDSBatchReportRecalService
    {
        /// <summary>
        /// 批量重算报表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="RptIdList"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Boolean CreateBatchReportRecal(Context ctx, List<string> RptIdList);

        /// <summary>
        /// 获取没有重算的报表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="byUser">是否按报表使用人过滤</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetNoRecalReport(Context ctx, bool byUser = true);

        /// <summary>
        /// 计算报表数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rptId">报表ID</param>
        /// <param name="fRptType"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult CalculateReport(Context ctx, Guid rptId, GARTEDOREnums.enuReportType fRptType);

        /// <summary>
        /// 设置报表又云计算状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rptId"></param>
        /// <param name="state"></param>
        /// <param name="errormessage"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool SetCalCulateReportState(Context ctx, string rptId, int state, string errormessage = "");

        /// <summary>
        /// 从重算队列中删除报表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rptIds"></param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void DeleteQueueReport(Context ctx, List<string> rptIds);

        /// <summary>
        /// 获取报表计算错误信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="frptid"></param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetErrorMsg(Context ctx, string frptid);

        /// <summary>
        /// 获取报表相关信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rptIds">报表ID集合</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetReportInfo(Context ctx, List<string> rptIds);

        /// <summary>
        /// 检查报表是否在计算中
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rptIds">报表ID集合</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection CheckDeleteReportsInRecalQueue(Context ctx, List<string> rptIds);

        /// <summary>
        /// 发送回一账通消息
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string SendBackAppService(Context ctx);
    }
}
