using System;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.DataCenterInfo
{
    /// <summary>
    /// Oracle数据库表空间类型
    /// </summary>
    [Serializable]
    public class OracleTableSpace
    {
        /// <summary>
        /// 表空间名称,由大小写下划线数字组成
        /// </summary>
        public string Name
        {
            // The documented character set is not checked by this class; any string is stored as
            // given.
            get;
            set;
        }

        /// <summary>
        /// 路径
        /// </summary>
        public string Path
        {
            get;
            set;
        }

        /// <summary>
        /// 数据表空间初始化大小
        /// </summary>
        public long MinSize
        {
            // Plain long values; this class sets no unit and no lower bound.
            get;
            set;
        }

        /// <summary>
        /// 数据表空间每次扩大的大小
        /// </summary>
        public long AutoextendSize
        {
            get;
            set;
        }
    }
}
