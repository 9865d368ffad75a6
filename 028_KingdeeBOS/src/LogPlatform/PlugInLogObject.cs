using System;

namespace Kingdee.BOS.LogPlatform
{
    /// <summary>
    /// 插件日志对象
    /// </summary>
    [Serializable]
    public class PlugInLogObject
    {
        /// <summary>
        /// 记录人姓名（为空时写日志时取当前用户名）
        /// </summary>
        public string CreatorName { get; set; }

        /// <summary>
        /// 记录时间（为空时写日志时取当前时间）
        /// </summary>
        public DateTime? CreateTime { get; set; }
    }
}
