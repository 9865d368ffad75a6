/*
 * A serializable record of one server check: whether it succeeded, for which host, and why.
 */
using System;

namespace Kingdee.BOS.MC.DataEntity
{
    /// <summary>
    /// 检查一台 Web 服务器的管理服务是否可达的结果。
    /// </summary>
    [Serializable]
    public class CheckWebHostResult
    {
        public bool Result { get; set; }

        public string HostName { get; set; }

        public string Msg { get; set; }
    }
}
