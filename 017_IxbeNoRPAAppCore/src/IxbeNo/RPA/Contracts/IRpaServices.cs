/*
 * Contracts for the RPA integration, grouped by concern: base configuration and access token,
 * license counts, robot and terminal lists, and task creation and lookup. Every call takes the
 * caller's Context, and every service except the base one wraps its payload in
 * CustomApiResponseData.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using IxbeNo.RPA.Common.Core;
using IxbeNo.RPA.Common.RpaApi;

namespace IxbeNo.RPA.Contracts
{
    /// <summary>
    /// 小K-RPA基础服务：接口配置和Token
    /// </summary>
    public interface IRpaBaseService
    {
        BaseConfig GetBaseConfig(Context ctx);

        GetTokenResponse GetToken(Context ctx);
    }

    /// <summary>
    /// 小K-RPA许可服务
    /// </summary>
    public interface IRpaLicenseService
    {
        /// <summary>
        /// The payload is a dictionary from string keys to int counts, built from the given
        /// request.
        /// </summary>
        CustomApiResponseData<Dictionary<string, int>> GetLicenseRobotModelCount(Context ctx, GetLicenseRobotModelCountRequest request);
    }

    /// <summary>
    /// 小K-RPA机器人和终端服务
    /// </summary>
    public interface IRpaRobotService
    {
        CustomApiResponseData<List<GetRobotListResponse>> GetRobotList(Context ctx);

        CustomApiResponseData<List<GetTerminalListResponse>> GetTerminalList(Context ctx);
    }

    /// <summary>
    /// 小K-RPA任务服务
    /// </summary>
    public interface IRpaTaskService
    {
        CustomApiResponseData<AddTaskResponse> AddTask(Context ctx, AddTaskRequest request);

        CustomApiResponseData<TaskData> GetTaskInfo(Context ctx, GetTaskInfoRequest request);
    }
}
