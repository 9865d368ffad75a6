using System;

namespace Kingdee.BOS.Database
{
    /// <summary>
    /// 配置项适用的终端（可组合）
    /// </summary>
    [Flags]
    public enum TerminalType
    {
        None = 0,

        /// <summary>
        /// 应用服务器
        /// </summary>
        AppServer = 1,

        /// <summary>
        /// 客户端
        /// </summary>
        Client = 2,

        /// <summary>
        /// 全部
        /// </summary>
        All = AppServer | Client
    }
}
