/*
 * Static helpers that create or upgrade a data center and run upgrade tasks, each acquiring its
 * service from ServiceFactory, forwarding the call and closing the service in finally. The build
 * helper passes a data center info object plus an args array and returns a ResultInfo typed with
 * that info. The task helper starts an upgrade for a data center id and later fetches the outcome
 * by task id.
 */
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts.ManagementCenter;
using Kingdee.BOS.Core;
using Kingdee.BOS.Log;
using Kingdee.BOS.Contracts;

namespace Kingdee.BOS.ServiceHelper.ManagementCenter
{
    public class DataCenterBuildServiceHelper
    {
        /// <summary>
        /// 根据数据中心设置信息创建数据中心
        /// </summary>
        /// <param name="dataCenterInfo">数据中心信息</param>
        /// <returns>返回创建操作结果</returns>
        public static ResultInfo<AbstarctDataCenterInfo> CreateDataCenter(AbstarctDataCenterInfo dataCenterInfo, object[] args)
        {
            ResultInfo<AbstarctDataCenterInfo> result = null;
            // The service is acquired without any Context, and CreateDataCenter takes none either,
            // so everything the service needs must travel in dataCenterInfo and args.
            IDataCenterBuildService service = ServiceFactory.GetDataCenterBuildService("");
            try
            {
                result = service.CreateDataCenter(dataCenterInfo, args);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return result;
        }

        /// <summary>
        /// 按数据中心设置信息升级数据中心
        /// </summary>
        /// <param name="dataCenterInfo">数据中心信息</param>
        /// <returns>返回升级操作结果</returns>
        public static ResultInfo<AbstarctDataCenterInfo> UpdateDataCenter(AbstarctDataCenterInfo dataCenterInfo, object[] args)
        {
            ResultInfo<AbstarctDataCenterInfo> result = null;
            IDataCenterBuildService service = ServiceFactory.GetDataCenterBuildService("");
            try
            {
                // args goes to the service unchanged, the same way CreateDataCenter passes it.
                result = service.UpdateDataCenter(dataCenterInfo, args);//设置账套升级
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return result;
        }
    }

    public class DataCenterBuildTaskServiceHelper
    {
        /// <summary>
        /// 启动一个升级任务，并返回任务ID
        /// </summary>
        /// <param name="mgCtx"></param>
        /// <param name="dataCenterId"></param>
        /// <returns></returns>
        public static ResultInfo<string> StartUpgradeTask(Context mgCtx, string dataCenterId)
        {
            IDataCenterBuildTaskService service = ServiceFactory.GetDataCenterBuildTaskService("");
            try
            {
                // Returns with a ResultInfo<string>; per the summary it carries the id of the
                // started task, which GetUpgradeTaskResult takes.
                ResultInfo<string> result = service.StartUpgradeTask(mgCtx, dataCenterId);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取升级结果
        /// </summary>
        /// <param name="mgCtx"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public static ResultInfo<string> GetUpgradeTaskResult(Context mgCtx, string taskId)
        {
            IDataCenterBuildTaskService service = ServiceFactory.GetDataCenterBuildTaskService("");
            try
            {
                // This helper starts nothing itself and only forwards taskId, so it is meaningful
                // after StartUpgradeTask has produced an id.
                ResultInfo<string> result = service.GetUpgradeTaskResult(mgCtx, taskId);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
