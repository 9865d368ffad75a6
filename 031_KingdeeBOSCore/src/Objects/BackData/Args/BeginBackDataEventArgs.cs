using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Objects.BackData.Args
{
    /// <summary>
    /// 归档开始参数
    /// </summary>
    [Serializable]
    public class BeginBackDataEventArgs : BackDataEventArgs
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public BeginBackDataEventArgs()
        {
            // ExcludeIds is created here and has only a private setter, so plug-ins add to this
            // one list.
            this.ExcludeIds = new List<string>();
        }

        /// <summary>
        /// 归档日期
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// 取消本次归档行为
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// 过滤条件
        /// </summary>
        public string FilterString { get; set; }

        /// <summary>
        /// 过滤条件使用的sqlparam
        /// </summary>
        public List<SqlParam> SqlParams { get; set; }

        /// <summary>
        /// 排除ID
        /// </summary>
        public List<string> ExcludeIds { get; private set; }
    }
}
