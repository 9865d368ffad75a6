using System;

namespace Kingdee.BOS.Core.Log
{
    /// <summary>
    /// 备份结果对象
    /// </summary>
    public class BackupResult
    {
        /// <summary>
        /// 是否已经备份
        /// </summary>
        public Boolean Backuped { get; set; }

        /// <summary>
        /// 结果消息
        /// </summary>
        public String Message { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public Int32 Count { get; set; }


    }
}
