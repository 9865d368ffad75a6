/*
 * Request and response shapes for the RPA interface. Every reply is wrapped in
 * CustomApiResponseData with a success flag, a message and typed data, and each request class
 * derives from ApiRequestBase so CustomApi can serialize it as the JSON body.
 */
using System;

namespace IxbeNo.RPA.Common.RpaApi
{
    /// <summary>
    /// 小K-RPA接口的统一返回结构
    /// </summary>
    public class CustomApiResponseData<T>
    {
        /// <summary>
        /// Set from the reply; CustomApi also returns false here without calling the server when
        /// the interface is disabled.
        /// </summary>
        public bool success { get; set; }

        public string message { get; set; }

        public T data { get; set; }
    }

    /// <summary>
    /// 接口请求的基类
    /// </summary>
    public class ApiRequestBase
    {
    }

    public class GetLicenseRobotModelCountRequest : ApiRequestBase
    {
    }

    public class GetRobotListRequest : ApiRequestBase
    {
    }

    public class GetRobotListResponse
    {
    }

    public class GetTerminalListResponse
    {
    }

    /// <summary>
    /// 新增任务请求；clientName 是签名，clientTime 是参与签名的时间（yyyyMMddHHmmss）
    /// </summary>
    public class AddTaskRequest : ApiRequestBase
    {
        public string clientName { get; set; }

        public string clientTime { get; set; }
    }

    public class AddTaskResponse
    {
    }

    public class GetTaskInfoRequest : ApiRequestBase
    {
    }

    public class TaskData
    {
    }
}
