/*
 * Declares the WCF contract for KPI work: a scheduled AutoCalculate that recalculates data, two
 * queries that return KPIHtml5Item lists for HTML5 KPI views, and a lookup of the latest book
 * checkout date for a calendar.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using System.ServiceModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts 
{
    /// <summary>
    /// Each operation below also declares ServiceFault as its fault contract, so callers receive
    /// service errors in that type.
    /// </summary>
    [RpcServiceError]
    [ServiceContract]
    public interface IKDSKPICalculateService
    {
        /// <summary>
        /// The Name "AutoCalculateNoTime" keeps this overload apart from AutoCalculate(ctx,
        /// DateTime); WCF needs unique operation names in a contract, so the two would clash
        /// without it.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract(Name = "AutoCalculateNoTime")]
        IOperationResult AutoCalculate(Context ctx);

        /// <summary>
        /// 定时任务，自动重算数据.适配三界面的KPI图
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="excuteTime"></param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        IOperationResult AutoCalculate(Context ctx, DateTime excuteTime);
        /// <summary>
        /// KPI Html5的统一接口
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="KPIID"></param>
        /// <param name="TOP"></param>
        /// <param name="queryTime"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<KPIHtml5Item> GetKPITop(Context ctx, List<int> KPIID, int TOP, long acctSystemID, bool recaculate, int queryTimeType, DateTime queryTime);

        /// <summary>
        /// Takes the same arguments as GetKPITop, except that a list of organization IDs replaces
        /// the TOP count.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<KPIHtml5Item> GetKPIOrg(Context ctx, List<int> KPIID, List<long> orgID, long acctSystemID, bool recaculate, int queryTimeType, DateTime queryTime);

        /// <summary>
        /// 获取账簿日历最近 一次的出账时间
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="calendarID"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        AcctCheckOutHtml5Item GetAcctCheckOutDate(Context ctx, List<long> acctBookID, long calendarID);
    }
}
