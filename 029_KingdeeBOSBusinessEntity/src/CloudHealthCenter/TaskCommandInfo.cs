using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    /// <summary>
    /// 客户端与服务端(模拟宿主)交互信息
    /// </summary>
    [Serializable]
    public class TaskCommandInfo
    {
            /// <summary>
            /// 构造
            /// </summary>
            /// <param name="taskId">任务ID</param>
            /// <param name="command">命令</param>
        public TaskCommandInfo(string taskId, string command)
        {
            // With this overload Parameters stays null, so readers must check it before use.
            Command = command;
            // TaskId has a private setter and is fixed here. The [JsonProperty] on it lets
            // Json.NET still write it when reading JSON.
            TaskId = taskId;
        }
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="command">命令</param>
        public TaskCommandInfo(string taskId, string command, Dictionary<string, string> parameters)
        {
            Command = command;
            // The dictionary reference is stored as passed, so later changes by the caller show
            // through.
            Parameters = parameters;
            TaskId = taskId;
        }

        /// <summary>
        /// 任务ID
        /// </summary>
        [JsonProperty]
        public string TaskId { get; private set; }

        /// <summary>
        /// 命令
        /// </summary>
        public string Command { get; set; }

        /// <summary>
        /// 参数
        /// </summary>
        public Dictionary<string, string> Parameters { get; set; }
    }

}
