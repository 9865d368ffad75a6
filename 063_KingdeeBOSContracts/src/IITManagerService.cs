using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudHealthCenter.Detection;
using System.Collections.Generic;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// IT经理平台服务接口
    /// </summary>
    public interface IITManagerService
    {
        /// <summary>
        /// 获取轻应用的巡检检测结果数据
        /// </summary>
        /// <param name="mgCtx"></param>
        /// <param name="isRefresh">是否重新检查</param>
        /// <returns></returns>
        ResultInfo<ITLightAppDetectionResult> GetLightAppDetectionResult(Context mgCtx, bool isRefresh = false);

        /// <summary>
        /// 修复全局系统检查项
        /// </summary>
        /// <param name="mgCtx"></param>
        /// <param name="itemCodes"></param>
        /// <param name="clientType"></param>
        /// <returns></returns>
        ResultInfo<SystemRepairResult> RepairSystemDetectionItems(Context mgCtx, string[] itemCodes, int clientType);

        /// <summary>
        /// 修复服务器巡检检查项
        /// </summary>
        /// <param name="mgCtx"></param>
        /// <param name="hostId"></param>
        /// <param name="itemCode"></param>
        /// <returns></returns>
        ResultInfo<ItemRepairResult> RepairHostDetectionItem(Context mgCtx, string hostId, string itemCode);

        /// <summary>
        /// 修复多个服务器巡检检查项
        /// </summary>
        /// <param name="mgCtx"></param>
        /// <param name="hostId"></param>
        /// <param name="itemCodes"></param>
        /// <returns></returns>
        ResultInfo<List<ItemRepairResult>> RepairHostDetectionItems(Context mgCtx, string hostId, string[] itemCodes);

        /// <summary>
        /// 异步修复多个服务器巡检检查项，返回异步修复任务的句柄
        /// </summary>
        /// <param name="mgCtx"></param>
        /// <param name="hostId"></param>
        /// <param name="itemCodes"></param>
        /// <returns></returns>
        int AsyncRepairHostDetectionItems(Context mgCtx, string hostId, string[] itemCodes);

        /// <summary>
        /// 异步修复全局系统检查项, 返回异步修复任务的句柄
        /// </summary>
        /// <param name="mgCtx"></param>
        /// <param name="itemCodes"></param>
        /// <param name="clientType"></param>
        /// <returns></returns>
        int AsyncRepairSystemDetectionItems(Context mgCtx, string[] itemCodes, int clientType = 1);

        /// <summary>
        /// 获取异步修复检查项的结果
        /// </summary>
        /// <param name="mgCtx"></param>
        /// <param name="hanlder"></param>
        /// <returns></returns>
        ResultInfo<SystemRepairResult> GetAsyncRepairDetectionItemsResult(Context mgCtx, int hanlder);
    }
}
